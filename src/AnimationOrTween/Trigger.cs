/*
 * Lists three int-backed input events: click, hover and press.
 */
namespace AnimationOrTween
{
    public enum Trigger : int
    {
        OnClick = 0,
        OnHover = 1,
        OnPress = 2,
    }
}
