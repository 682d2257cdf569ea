using ObvaRix.Mars.Navigation.UINavigation;

namespace ObvaRix.Mars.Scenes.Menu.Boxes
{
    /// <summary>
    /// The popup that offers to skip a box's opening time.
    /// </summary>
    public class SkipPopupBehaviour : UiNavogationItemBehaviour
    {
    }
}
