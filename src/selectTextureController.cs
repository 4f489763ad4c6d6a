using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class selectTextureController : MonoBehaviour {

	public Material texture;
	public string textureName;
	public int price = 15;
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
	public void setSelectedTexture () {
		marketController.selectedTextureObject = gameObject;
		marketController.selectedTexturePrice = price;
		marketController.selectedTextureNumber = number;
		if (isPurchased()) {
			marketController.selectedTexture = texture;
			marketController.selectedTextureName = textureName;
		}
	}
}
