/*
 * Declares window_drag_n_drop, a class with only an empty constructor.
 */
using System.Windows;
using System.Windows.Controls;

namespace NS_PelroVel.application_objects_logic
{
    public class window_drag_n_drop
    {
        public window_drag_n_drop()
        {

        }
    }
}
