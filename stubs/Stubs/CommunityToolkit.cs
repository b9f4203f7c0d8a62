// Stand-in for Xamarin.CommunityToolkit's TouchEffect, which NuGet does not serve here. On the
// phone a long press runs the command bound to LongPressCommand; here the stand-in device's
// `hold` does.
using System.Windows.Input;
using Xamarin.Forms;

namespace Xamarin.CommunityToolkit.Effects;

public static class TouchEffect
{
    public static readonly BindableProperty LongPressCommandProperty =
        BindableProperty.CreateAttached("LongPressCommand", typeof(ICommand), typeof(TouchEffect), null);
}
