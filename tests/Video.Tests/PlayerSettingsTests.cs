/*
 * Checks the video player's per-link settings through PlayerSettings_Manager. The first test reads
 * settings that the installer moved from old XML, changes them and reads them back. The second
 * shows that a link without a stored row gets defaults with link id 0. It also shows that saving
 * only updates an existing row, so AddNewPlayerSettings must run before any save takes effect. The
 * extern alias keeps the video assembly's types apart from same-named types in other referenced
 * assemblies.
 */
extern alias video;
using PelroVel.Tests;
using video::PelroVel_Video;
using Xunit;

namespace Video.Tests
{
    public class PlayerSettingsTests
    {
        [Fact]
        public void A_links_own_settings_moved_by_the_installer_are_read_changed_and_read_back()
        {
            Test_Db.Fresh("SETTINGS_PL.xml", "<SETTINGS><PS LINK_ID=\"7\" WX=\"40\" WY=\"50\" TO=\"120\" LO=\"30\" Z=\"0.8\" BW=\"400\" BH=\"300\" PSize=\"2\" /></SETTINGS>");
            PlayerSettings_Manager o_manager = new PlayerSettings_Manager();

            c_PlayerSettings o_settings = o_manager.GetPlayerSettings(7);
            // PSize "2" is read as PlayerSize.Custom, and Z "0.8" as a double.
            Assert.Equal(new object[] { 7, 40, 50, 120, 30, 0.8, 400, 300, PlayerSize.Custom },
                new object[] { o_settings.o_link_id, o_settings.o_windowX, o_settings.o_windowY, o_settings.o_topOffset, o_settings.o_leftOffeset, o_settings.o_zoom, o_settings.o_browserWidth, o_settings.o_browserHeight, o_settings.o_playerSize });

            // As the panel's buttons and MainWindow.SaveNewPlayerSettings change them.
            o_settings.o_browserWidth += 5;
            // Each change moves in a different direction: width up by 5 to 405, top offset down by
            // 1 to 119, and zoom set to 1.
            o_settings.o_topOffset -= 1;
            o_settings.o_zoom = 1;
            Assert.True(o_manager.SavePlayerSettings(o_settings));

            c_PlayerSettings o_read = o_manager.GetPlayerSettings(7);
            // The height is checked too, to show that a field left untouched keeps its value of
            // 300.
            Assert.Equal(new object[] { 405, 119, 1.0, 300 }, new object[] { o_read.o_browserWidth, o_read.o_topOffset, o_read.o_zoom, o_read.o_browserHeight });
        }

        [Fact]
        public void A_new_links_settings_are_stored_only_once_added()
        {
            Test_Db.Fresh();
            PlayerSettings_Manager o_manager = new PlayerSettings_Manager();

            // No row: the defaults, with link id 0, which is how MainWindow tells a new link.
            c_PlayerSettings o_settings = o_manager.GetPlayerSettings(9);
            // Default settings are returned whenever no row exists for the link id asked for.
            Assert.Equal(0, o_settings.o_link_id);
            Assert.Equal(260, o_settings.o_browserWidth);

            // Saving only updates, so nothing is stored before the row is added.
            o_settings.o_link_id = 9;
            o_settings.o_browserHeight = 200;
            // SavePlayerSettings returns true even though no row matches, so its result does not
            // prove anything was stored.
            Assert.True(o_manager.SavePlayerSettings(o_settings));
            Assert.Equal(0, o_manager.GetPlayerSettings(9).o_link_id);

            // Once the row is added, the later save updates it and the height becomes 210.
            o_manager.AddNewPlayerSettings(o_settings);
            o_settings.o_browserHeight = 210;
            o_manager.SavePlayerSettings(o_settings);

            c_PlayerSettings o_read = o_manager.GetPlayerSettings(9);
            // The width 260 and zoom 0.45 are the defaults, carried into the added row unchanged.
            Assert.Equal(new object[] { 9, 210, 260, 0.45 }, new object[] { o_read.o_link_id, o_read.o_browserHeight, o_read.o_browserWidth, o_read.o_zoom });
        }
    }
}
