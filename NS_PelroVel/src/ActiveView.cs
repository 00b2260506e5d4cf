/*
 * Numbers the two views a window can show: bookmarks or slides.
 */
using System.Windows;

namespace NS_PelroVel
{
    public enum ActiveView
    {
        BOOKMARKS = 1,
        SLIDES = 2
    };
}
