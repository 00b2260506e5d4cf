/*
 * Kinds of click an analytics record can hold: none, link or category.
 */
namespace PelroVel_DAL
{
    public enum ClickType
    {
        None = 0,
        Link = 1,
        Category = 2
    }
}
