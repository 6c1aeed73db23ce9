/*
 * A Button subclass with no added behavior; its own type lets styles target it alone.
 */
using System.Windows.Controls;

namespace BRIVIRIO.MVVM.View
{
    public class FooterActionButton : Button
    {
    }
}
