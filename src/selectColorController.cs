using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class selectColorController : MonoBehaviour {

	public Color color;
	public string colorName;
	public int price = 10;
	public int number;
	public GameObject lockObject;

	void Start () {
		checkLock();
	}

	bool isPurchased () {
		string purchased = ObscuredPrefs.GetString("Purchased");
		return number < purchased.Length && purchased[number] == '1';
	}

	public void checkLock () {
		lockObject.SetActive(!isPurchased());
	}

	// the swatch's tap: the buy button buys it, OK applies it once it is unlocked
	public void setSelectedColor () {
		marketController.selectedColorObject = gameObject;
		marketController.selectedColorPrice = price;
		marketController.selectedColorNumber = number;
		if (isPurchased()) {
			marketController.selectedColor = color;
			marketController.selectedColorName = colorName;
		}
	}
}
