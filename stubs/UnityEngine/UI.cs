// Stand-in for Unity's UI (UnityEngine.UI): a plain stand-in that keeps each control's state.
namespace UnityEngine.UI {
	public class Button : Component {
		public bool interactable = true;
	}

	public class Text : Component {
		public string text = "";
	}

	public class Toggle : Component {
		public bool isOn;
	}
}
