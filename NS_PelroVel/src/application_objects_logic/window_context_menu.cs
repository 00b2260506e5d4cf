/*
 * Declares an empty class with only a parameterless constructor.
 */
namespace NS_PelroVel.application_objects_logic
{
    public class window_context_menu
    {
        public window_context_menu()
        {

        }
    }
}
