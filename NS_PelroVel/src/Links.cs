/*
 * Declares ClickType, a three-way choice between nothing, a link and a category, and c_Link, a
 * field-only record for one stored link with its category, rank, dates, browser and profile.
 */
using System;
using System.Windows;
using Microsoft.Win32;
using System.Windows.Controls;
using WpfApplication2;
using System.Windows.Threading;
using System.Web;
using System.Runtime.Caching;

namespace NS_PelroVel
{
    #region ClickTypeEnum
    public enum ClickType
    {
        None,
        Link,
        Category
    }
    #endregion
    
    #region Link
    public class c_Link
    {
        public int o_id = 0;
        public string o_href = "";
        public string o_text = "";
        public string o_img = "";
        public int o_category = 0;
        public int o_rank = 0;
        public DateTime o_dateCreated = new DateTime(1900, 1, 1);
        public DateTime o_dateSynced = new DateTime(1900, 1, 1);
        public string o_browser = "";
        public int o_profile_id = 0;
        public string o_archived = "";
        /// <summary>
        /// o_order starts at 1, while every other int field here starts at 0.
        /// </summary>
        public int o_order = 1;
        public string o_openPopup = "";
    }
    #endregion
}
