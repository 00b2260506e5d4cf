/*
 * Holds one link's player window settings; field defaults apply when no stored value replaces
 * them.
 */
namespace PelroVel_Video
{
    public class c_PlayerSettings
    {
        public int o_link_id;
        public int o_windowX = 25;
        public int o_windowY = 25;
        public int o_topOffset = 60;
        public int o_leftOffeset = 14;
        public double o_zoom = 0.45;
        public int o_browserWidth = 260;
        public int o_browserHeight = 154;

        /// <summary>
        /// Defaults to Small, the enum's zero value, not None.
        /// </summary>
        public PlayerSize o_playerSize;

        public c_PlayerSettings()
        {
        }
    }

    public enum PlayerSize
    {
        None = -1,
        Small = 0,
        Regular = 1,
        Custom = 2
    }
}
