// Stand-in for the game's localization asset (Localization), a plain stand-in: it keeps the variant
// selected for each custom text, where the texts themselves would be switched.
using System.Collections.Generic;

public static class Localization {
	public static class Internal {
		public static readonly Dictionary<int, int> selected = new Dictionary<int, int>();

		public static void Custom(int id, int index) {
			selected[id] = index;
		}
	}
}
