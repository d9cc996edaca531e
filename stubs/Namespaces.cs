// Namespace holders. The game's files have `using` directives for UnityEngine.SceneManagement,
// UnityEngine.SocialPlatforms, CodeControl (a package) and XmlUtilities (a package) but use nothing
// from them; a namespace with no type does not exist in a compiled library, so each holds one empty type.

namespace UnityEngine.SceneManagement {

	public static class NamespaceHolder {
	}
}

namespace UnityEngine.SocialPlatforms {

	public static class NamespaceHolder {
	}
}

namespace CodeControl {

	public static class NamespaceHolder {
	}
}

namespace XmlUtilities {

	public static class NamespaceHolder {
	}
}
