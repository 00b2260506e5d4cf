/*
 * Builds the most-visited-categories report by adding one AnalyticsCategory_Control per category
 * from Analytics_Manager.top_20_most_used_cats to ReportCont1. Each tile is placed on a fixed grid
 * by its margin, and the container is then offset according to the settings window size.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using PelroVel_DAL;

namespace NS_PelroVel.Controls.Analytics.AddComp
{
    public partial class top_20_most_used_cats_Control : UserControl
    {
        public top_20_most_used_cats_Control()
        {
            InitializeComponent();
        }

        /// <summary>
        /// One tile per category, most visited first, five to a row; the rows are centred in the
        /// window.
        /// </summary>
        public void SetupControl()
        {
            Analytics_Manager analytics_manager = new Analytics_Manager(DateTime.Now);
            List<c_Category> top_cats = analytics_manager.top_20_most_used_cats();

            // i counts the tiles placed so far. For example, i = 7 gives column 7 % 5 = 2 and row
            // 7 / 5 = 1, so the margin is (310, 75).
            int i = 0;
            foreach (c_Category row in top_cats)
            {
                AnalyticsCategory_Control cat_ifo = new AnalyticsCategory_Control();
                cat_ifo.o_category = row;
                cat_ifo.Width = 150;
                cat_ifo.Height = 70;
                cat_ifo.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
                cat_ifo.VerticalAlignment = System.Windows.VerticalAlignment.Top;
                // Tiles are 150 x 70, so 155 x 75 steps leave 5 px gaps.
                cat_ifo.Margin = new Thickness((i % 5) * 155, (i / 5) * 75, 0, 0);
                cat_ifo.Load_UserControl();
                this.ReportCont1.Children.Add(cat_ifo);
                i++;
            }

            // The left offset is half the width left over after five 155 px columns. For a 1000 px
            // width that is (1000 - 775) / 2 = 112.5. The top offset is a quarter of the height,
            // and it is applied even when the list is empty.
            ReportCont1.Margin = new Thickness((Model_Global.GetSettingsWindowWidth() - 5 * 155) / 2, Model_Global.GetSettingsWindowHeight() / 4, 0, 0);
        }
    }
}
