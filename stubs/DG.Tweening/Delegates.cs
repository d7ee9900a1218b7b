// Stand-in for DOTween: the callback, getter and setter delegates the game's lambdas are converted to.
namespace DG.Tweening
{
    /// <summary>A tween or sequence callback (OnStart, OnUpdate, OnComplete, InsertCallback...).</summary>
    public delegate void TweenCallback();
}

namespace DG.Tweening.Core
{
    /// <summary>Reads the current value of what DOTween.To animates.</summary>
    public delegate T DOGetter<out T>();

    /// <summary>Writes a new value of what DOTween.To animates.</summary>
    public delegate void DOSetter<in T>(T pNewValue);
}
