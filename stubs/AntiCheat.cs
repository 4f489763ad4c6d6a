// Replacement for CodeStage's Anti-Cheat Toolkit (CodeStage.AntiCheat), written from its callers here:
// ObscuredPrefs keeps typed values obscured in a file beside the program, each with a check, so that a
// value altered by hand is detected when read (ObscuredCheatingDetector's callback is called and the
// value is lost); ObscuredInt keeps an int obscured in memory. The stand-in engine has no clock that a
// speed hack could change, so SpeedHackDetector only keeps its callback.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

namespace CodeStage.AntiCheat.Detectors {
	public static class ObscuredCheatingDetector {
		static Action onDetection;

		public static void StartDetection(Action callback) {
			onDetection = callback;
		}

		internal static void detected() {
			onDetection?.Invoke();
		}
	}

	public static class SpeedHackDetector {
		static Action onDetection;

		public static void StartDetection(Action callback) {
			onDetection = callback;
		}
	}
}

namespace CodeStage.AntiCheat.ObscuredTypes {
	using CodeStage.AntiCheat.Detectors;

	public struct ObscuredInt {
		const int cryptoKey = 0x5a3c96e1;
		readonly int hiddenValue;

		ObscuredInt(int value) {
			hiddenValue = value ^ cryptoKey;
		}

		public static implicit operator ObscuredInt(int value) {
			return new ObscuredInt(value);
		}

		public static implicit operator int(ObscuredInt value) {
			return value.hiddenValue ^ cryptoKey;
		}
	}

	// one line a key: the key, its typed value obscured, and the check of both
	public static class ObscuredPrefs {
		public static readonly string path = Path.Combine(AppContext.BaseDirectory, "ObscuredPrefs.txt");
		static readonly byte[] secret = Encoding.UTF8.GetBytes("cubic runner");

		public static void SetInt(string key, int value) {
			set(key, "i" + value);
		}

		public static int GetInt(string key) {
			string value = get(key, 'i');
			return value == null ? 0 : int.Parse(value);
		}

		public static void SetString(string key, string value) {
			set(key, "s" + value);
		}

		public static string GetString(string key) {
			return get(key, 's') ?? "";
		}

		public static void SetBool(string key, bool value) {
			set(key, value ? "b1" : "b0");
		}

		public static bool GetBool(string key) {
			return get(key, 'b') == "1";
		}

		public static void SetColor(string key, Color value) {
			set(key, "c" + string.Join(" ", new[] { value.r, value.g, value.b, value.a }.Select(c => c.ToString(CultureInfo.InvariantCulture))));
		}

		public static Color GetColor(string key) {
			float[] c = (get(key, 'c') ?? "0 0 0 0").Split(' ').Select(s => float.Parse(s, CultureInfo.InvariantCulture)).ToArray();
			return new Color(c[0], c[1], c[2], c[3]);
		}

		public static bool HasKey(string key) {
			return read().ContainsKey(key);
		}

		public static void DeleteKey(string key) {
			Dictionary<string, string> prefs = read();
			prefs.Remove(key);
			write(prefs);
		}

		// every change is written at once: nothing is left to save
		public static void Save() {
		}

		static void set(string key, string value) {
			Dictionary<string, string> prefs = read();
			prefs[key] = Convert.ToBase64String(obscure(Encoding.UTF8.GetBytes(value))) + "\t" + check(key, value);
			write(prefs);
		}

		static string get(string key, char type) {
			if (!read().TryGetValue(key, out string stored))
				return null;
			string[] parts = stored.Split('\t');
			string value = null;
			try {
				value = Encoding.UTF8.GetString(obscure(Convert.FromBase64String(parts[0])));
			} catch (FormatException) {
			}
			if (value == null || parts.Length < 2 || check(key, value) != parts[1]) {
				ObscuredCheatingDetector.detected();
				return null;
			}
			return value[0] == type ? value.Substring(1) : null;
		}

		static byte[] obscure(byte[] data) {
			return data.Select((b, i) => (byte)(b ^ secret[i % secret.Length])).ToArray();
		}

		static string check(string key, string value) {
			return Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(key + "\t" + value)), 0, 6);
		}

		static Dictionary<string, string> read() {
			if (!File.Exists(path))
				return new Dictionary<string, string>();
			return File.ReadAllLines(path).Select(l => l.Split('\t', 2)).Where(p => p.Length == 2).ToDictionary(p => p[0], p => p[1]);
		}

		static void write(Dictionary<string, string> prefs) {
			File.WriteAllLines(path, prefs.Select(p => p.Key + "\t" + p.Value));
		}
	}
}
