/*
 * Player size choices; None is -1, so Small holds zero.
 */
namespace PelroVel_Video
{
    public enum PlayerSize
    { 
        None = -1,
        Small = 0,
        Regular = 1,
        Custom = 2
    }
}
