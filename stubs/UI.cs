// Stands in for Unity's UI components (UnityEngine.UI Text, Image and Button with their base Graphic,
// and UnityEngine.CanvasGroup): they hold the values the game sets; nothing is drawn.

namespace UnityEngine.UI {

	public class Graphic : Behaviour {

		public Color color = Color.white;

		// A UI object's transform is a RectTransform (Unity adds one with the Graphic).
		public RectTransform rectTransform {
			get { return gameObject.AddComponent<RectTransform>(); }
		}
	}

	public class Text : Graphic {

		public string text = "";
	}

	public class Image : Graphic {

		public Sprite sprite;
		public float fillAmount = 1f;
	}

	public class Button : Behaviour {

		public bool interactable = true;
	}
}

namespace UnityEngine {

	public class CanvasGroup : Behaviour {

		public float alpha = 1f;
	}
}
