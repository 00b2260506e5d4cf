/*
 * Stores a link's video player size, window position, offsets, zoom and embedded browser
 * dimensions, each with a preset default.
 */
namespace PelroVel_Video
{
    public class c_PlayerSettings
    {
        public int o_link_id;
        public PlayerSize o_playerSize;

        public int o_windowX = 25;
        public int o_windowY = 25;
        public int o_topOffset = 60;
        public int o_leftOffeset = 14;
        public double o_zoom = 0.45;
        public int o_browserWidth = 260;
        public int o_browserHeight = 154;
    }
}
