using UnityEngine;

public class selectTextureController : MonoBehaviour {

	public Material texture;
	public string textureName;
	public int price = 15;
	public int number;
	public GameObject lockObject;

	void Start () {
		checkLock();
	}

	public void checkLock () {
		lockObject.SetActive(!selectColorController.isPurchased(number));
	}

	// the swatch's tap: the buy button buys it, OK applies it once it is unlocked
	public void setSelectedTexture () {
		marketController.selectedTextureObject = gameObject;
		marketController.selectedTexturePrice = price;
		marketController.selectedTextureNumber = number;
		if (selectColorController.isPurchased(number)) {
			marketController.selectedTexture = texture;
			marketController.selectedTextureName = textureName;
		}
	}
}
