/*
 * Kind of item a click refers to; None is the parse fallback.
 */
namespace NS_PelroVel
{
    public enum ClickType
    { 
        None = 0,
        Link = 1,
        Category = 2
    }
}
