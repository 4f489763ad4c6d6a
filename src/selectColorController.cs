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

	// whether the Purchased flag at number is set: colours 0-7, textures 8-15
	public static bool isPurchased (int number) {
		string purchased = ObscuredPrefs.GetString("Purchased");
		// A number past the end of the stored string reads as not bought instead of throwing.
		return number < purchased.Length && purchased[number] == '1';
	}

	public void checkLock () {
		lockObject.SetActive(!isPurchased(number));
	}

	// the swatch's tap: the buy button buys it, OK applies it once it is unlocked
	public void setSelectedColor () {
		marketController.selectedColorObject = gameObject;
		marketController.selectedColorPrice = price;
		marketController.selectedColorNumber = number;
		// A locked swatch is still chosen for buying, but its colour is not applied.
		if (isPurchased(number)) {
			marketController.selectedColor = color;
			marketController.selectedColorName = colorName;
		}
	}
}
