/*
 * Draws a horizontal timeline of the last 24 hours on ReportCont1 and lets the user drag it
 * around. SetupControl lays out one segment, dot and hour label per hour, starting 23 hours ago.
 * Above each segment it stacks a link card for every analytics record whose visit hour matches,
 * then shifts the container so the newest hour lines up with the right edge of the settings
 * window. The mouse handlers move the container by rewriting its margin while the left button is
 * held.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Input;
using System.Windows.Documents;
using System.Windows.Shapes;
using PelroVel_DAL;

namespace NS_PelroVel.Controls.Analytics.AddComp
{
    public partial class where_I_went_for_last_24_hours_Control : UserControl
    {
        /// <summary>
        /// Left offset of the current hour's segment. It grows by 152 per hour and is used after
        /// the loop to work out the horizontal shift.
        /// </summary>
        private double line_X = 0;
        private double line_Y = 0;
        private int switcher = 1;

        public where_I_went_for_last_24_hours_Control()
        {
            InitializeComponent();
        }

        public void SetupControl()
        {
            Link_Manager link_management = new Link_Manager();
            Analytics_Manager analytics_manager = new Analytics_Manager(DateTime.Now);

            List<PelroVel_DAL.c_Analytics> links_usage = analytics_manager.links_usage_for_last_24_hours();
            
            DateTime dt_today = DateTime.Now;
            // Starting at -23 makes the first segment 23 hours ago and the last one (i = 23) the
            // current hour. For example, at 14:30 the labels run from 15:00 to 14:00.
            int hourOffset = -23;
           

            for (int i = 0; i < 24; i++)
            {
                Line hourLine = new Line();
                hourLine.Stroke = System.Windows.Media.Brushes.LightSteelBlue;
                hourLine.X1 = 0;
                hourLine.Y1 = 0;
                hourLine.X2 = 150;
                hourLine.Y2 = 0;
                hourLine.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
                hourLine.VerticalAlignment = System.Windows.VerticalAlignment.Bottom;
                hourLine.StrokeThickness = 3;
                hourLine.Margin = new Thickness(line_X, 0, 0, 24);
                this.ReportCont1.Children.Add(hourLine);


                Ellipse hourDot = new Ellipse();
                hourDot.Width = 8;
                hourDot.Height = 8;
                hourDot.StrokeThickness = 5;
                hourDot.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
                hourDot.VerticalAlignment = System.Windows.VerticalAlignment.Bottom;
                hourDot.Stroke = System.Windows.Media.Brushes.LightSteelBlue;
                // Moving 4 left centres the 8-wide dot on the segment's left end.
                hourDot.Margin = new Thickness(line_X - 4, 0, 0, 22);
                this.ReportCont1.Children.Add(hourDot);

                Label label = new Label();
                label.Content = dt_today.AddHours(hourOffset).Hour.ToString() + ":00";
                label.Foreground = Brush_Manager.BRUSH_Gray_EDEDED();
                label.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
                label.VerticalAlignment = System.Windows.VerticalAlignment.Bottom;
                label.Margin = new Thickness(line_X - 18, 0, 0, 0);
                this.ReportCont1.Children.Add(label); 
                

                // Bottom margin of the next card in this hour. The first card sits at 40, and each
                // card added raises the next by 75, so cards stack upward.
                int base_ht =40;

                foreach(PelroVel_DAL.c_Analytics row in links_usage){
                    
                    // Only the hour of day is compared, so a record is placed by its hour whatever
                    // its date.
                    if (dt_today.AddHours(hourOffset).Hour == row.o_visitTime.Hour)
                    {
                        AnalyticsLink_Control link_ifo = new AnalyticsLink_Control();
                        link_ifo.o_link = link_management.GetLinkByID(row.o_Link_ID);
                        // A link whose o_id is 0 is skipped and takes no vertical space.
                        if (link_ifo.o_link.o_id != 0)
                        {
                            link_ifo.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
                            link_ifo.VerticalAlignment = System.Windows.VerticalAlignment.Bottom;
                            link_ifo.Margin = new Thickness(line_X + 30, 0, 0, base_ht);
                            link_ifo.Load_UserControl();
                           
                            this.ReportCont1.Children.Add(link_ifo);  
                        
                            base_ht += 75;
                            // The height grows by 75 for every card in every hour, so it equals
                            // the starting height plus 75 times the total number of cards, not the
                            // tallest stack.
                            ReportCont1.Height += 75;
                        }
                    }
                }

               
         
                // 150 for the segment plus a 2-unit gap.
                line_X += 152;

                switcher = switcher * -1;

                hourOffset++;
            }

            // If line_X started at 0, it is now 24 × 152 = 3648. With a window width of 1000 this
            // gives 2648, the distance to shift left so the timeline's right end meets the
            // window's right edge.
            line_X = line_X - Model_Global.GetSettingsWindowWidth();

            // Top = -Height + 3/4 of the window height, which puts the container's bottom, where
            // the timeline sits, three quarters of the way down. For example, with Height 400 and
            // a window height of 800, the top is 200 and the bottom is 600.
            ReportCont1.Margin = new Thickness((line_X * -1), (ReportCont1.Height * -1) + ( Model_Global.GetSettingsWindowHeight() / 2) + (Model_Global.GetSettingsWindowHeight() / 4), 0, 0);
        }



        #region Movement_of_control

        private bool isLeftMouseDown = false;
        private bool isMoving = false;

        private double Control_X = 0;
        private double Control_Y = 0;
        private double Control_Top = 0;
        private double Control_Left = 0;


        private void ReportCont_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                isLeftMouseDown = true;

                // The starting margins and pointer position are saved so MouseMove can offset from
                // where the press began, not from the previous move.
                Control_Top = this.ReportCont1.Margin.Top;
                Control_Left = this.ReportCont1.Margin.Left;

                // The cast to int drops the fractional part of the pointer position.
                Control_X = (int)e.GetPosition(this).X;
                Control_Y = (int)e.GetPosition(this).Y;

            }
            catch (Exception error)
            {
                ErrorWriter.WriteError("top_20_most_used_links_Control:MoveCategories_MouseDown()", error.Message, "");
            }
        }

        private void ReportCont_MouseMove(object sender, MouseEventArgs e)
        {
            try
            {
                if (isLeftMouseDown)
                {
                    isMoving = true;

                    double xDiff = e.GetPosition(this).X - Control_X;
                    double yDiff = e.GetPosition(this).Y - Control_Y;

                    // Only Left and Top carry the drag; Right and Bottom are reset to 0.
                    this.ReportCont1.Margin = new Thickness(Control_Left + xDiff, Control_Top + yDiff, 0, 0);

                }
            }
            catch (Exception error)
            {
                ErrorWriter.WriteError("top_20_most_used_links_Control:MoveCategories_MouseMove()", error.Message, "");
            }
        }

        private void ReportCont_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (isLeftMouseDown)
                {
                    isMoving = false;
                    isLeftMouseDown = false;
                }
            }
            catch (Exception error)
            {
                ErrorWriter.WriteError("top_20_most_used_links_Control:MoveCategories_MouseUp()", error.Message, "");
            }
        }

        private void ReportCont1_MouseLeave(object sender, MouseEventArgs e)
        {
            try
            {
                // Leaving the control ends the drag, so a release outside it can't leave the drag
                // running.
                if (isLeftMouseDown)
                {
                    isMoving = false;
                    isLeftMouseDown = false;
                }
            }
            catch (Exception error)
            {
                ErrorWriter.WriteError("top_20_most_used_links_Control:MoveCategories_MouseUp()", error.Message, "");
            }
        }


        #endregion
    }
}
