using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using PelroVel_DAL;

namespace NS_PelroVel.Controls.Analytics.AddComp
{
    public partial class top_20_most_used_links_Control : UserControl
    {
        public top_20_most_used_links_Control()
        {
            InitializeComponent();
        }

        /// <summary>
        /// One card per link, most visited first, five to a row; the rows are centred in the
        /// window.
        /// </summary>
        public void SetupControl()
        {
            Analytics_Manager analytics_manager = new Analytics_Manager(DateTime.Now);
            List<c_Link> top_links = analytics_manager.top_20_most_used_links();

            int i = 0;
            foreach (c_Link row in top_links)
            {
                AnalyticsLink_Control link_ifo = new AnalyticsLink_Control();
                link_ifo.o_link = row;
                link_ifo.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
                link_ifo.VerticalAlignment = System.Windows.VerticalAlignment.Top;
                // Cards are 150 x 70, so 155 x 75 steps leave 5 px gaps.
                link_ifo.Margin = new Thickness((i % 5) * 155, (i / 5) * 75, 0, 0);
                link_ifo.Load_UserControl();
                this.ReportCont1.Children.Add(link_ifo);
                i++;
            }

            ReportCont1.Margin = new Thickness((Model_Global.GetSettingsWindowWidth() - 5 * 155) / 2, Model_Global.GetSettingsWindowHeight() / 4, 0, 0);
        }
    }
}
