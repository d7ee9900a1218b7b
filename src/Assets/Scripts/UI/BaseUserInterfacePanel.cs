using System;
using UnityEngine;
using UnityEngine.UI;

namespace Follower
{
	// A user interface shown over a dimmed background: subclasses keep the background's colour when they
	// hide it (background.SetToTransparent()) and fade it back in on Show.
	[Serializable]
	public class BaseUserInterfacePanel : BaseUserInterface
	{
		public Image background;

		protected Color originalColorBackground;
	}
}
