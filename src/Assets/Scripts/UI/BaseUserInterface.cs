using System;

namespace Follower
{
	// The animated user interface of a screen: a controller holds one as its serialized `userInterface`.
	// Subclasses save their original values once in Initialize (base first, then `if (initialized) return;`)
	// and build their own Show/Hide sequences from the start time the base returns.
	[Serializable]
	public class BaseUserInterface
	{
		public float animationDuration = 0.25f;

		protected bool initialized;

		protected virtual void Initialize()
		{
		}

		public virtual float Show()
		{
			Initialize();
			return 0f;
		}

		public virtual float Hide()
		{
			return 0f;
		}
	}
}
