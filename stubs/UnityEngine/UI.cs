// Plain stand-in for the Unity engine's UI (not Unity's code): the state a script sets or reads.
namespace UnityEngine.UI {

	public class Graphic : Behaviour {
		public Color color = Color.white;
	}

	public class Text : Graphic {
		public string text = "";
	}

	public class Image : Graphic {
		public Sprite sprite;
	}
}
