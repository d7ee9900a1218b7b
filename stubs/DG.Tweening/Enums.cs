// Stand-in for DOTween: the enums the game passes (Ease curves, loop kinds, rotation modes).
namespace DG.Tweening
{
    /// <summary>Easing curves. The stand-in evaluates each one itself (see EaseFunctions).</summary>
    public enum Ease
    {
        Linear,
        InSine, OutSine, InOutSine,
        InQuad, OutQuad, InOutQuad,
        InCubic, OutCubic, InOutCubic,
        InQuart, OutQuart, InOutQuart,
        InQuint, OutQuint, InOutQuint,
        InExpo, OutExpo, InOutExpo,
        InCirc, OutCirc, InOutCirc,
        InElastic, OutElastic, InOutElastic,
        InBack, OutBack, InOutBack,
        InBounce, OutBounce, InOutBounce
    }

    /// <summary>How a tween with several loops starts each new loop.</summary>
    public enum LoopType
    {
        /// <summary>Each loop starts again from the start value.</summary>
        Restart,
        /// <summary>Odd loops play backwards.</summary>
        Yoyo,
        /// <summary>Each loop continues from where the previous one ended (adds the change again).</summary>
        Incremental
    }

    /// <summary>How DORotate/DOLocalRotate reach their end value.</summary>
    public enum RotateMode
    {
        /// <summary>Shortest way, never more than 360 degrees.</summary>
        Fast,
        /// <summary>The end value is an absolute euler rotation that may go beyond 360.</summary>
        FastBeyond360,
        /// <summary>The end value is added to the start rotation around the world axes.</summary>
        WorldAxisAdd,
        /// <summary>The end value is added to the start rotation around the object's own axes.</summary>
        LocalAxisAdd
    }
}
