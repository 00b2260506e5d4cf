namespace NS_PelroVel
{
    /// <summary>
    /// ObjectsOnScreen_Manager class
    /// </summary>
    public class ObjectsOnScreen_Manager
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public ObjectsOnScreen_Manager()
        {
            
        }

        /// <summary>
        /// Calculate how many pages are needed to show all items
        /// </summary>
        public int GetNumberOfPages(int p_AllNumberOfItems, int p_col_Num, int p_row_Num)
        {
            //1. One page min
            int numberOfDevidedPages = 1;

            //2. How many items on one page
            int onPage_Items_Num = (p_col_Num*p_row_Num);

            //3. Calculate the number of pages
            double deviding_Result = (double)p_AllNumberOfItems / (double)onPage_Items_Num;
            // Truncation counts only the full pages. For example, 25 items on a 4 x 3 grid (12 per
            // page) gives 2.08, which becomes 2.
            numberOfDevidedPages = (int)deviding_Result;

            //4. IF we have some remaindar then increase the number of pages...
            if ((deviding_Result - (int)deviding_Result) > 0)
            {
                // Any fractional part means a partly filled last page, so 25 items at 12 per page
                // need 3 pages.
                numberOfDevidedPages = numberOfDevidedPages + 1;
            }

            //5. if there are no items then remain one page
            if (numberOfDevidedPages == 0)
            {
                // Zero items gives 0.0 and no remainder, so this keeps the minimum of one page.
                numberOfDevidedPages = numberOfDevidedPages + 1;
            }

            return numberOfDevidedPages;
        }
    }
}
