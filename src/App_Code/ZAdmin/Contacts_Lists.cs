/*
 * Reads and writes contacts_lists rows, each holding the settings of one contact list, through Db.
 * Add and save take the same arguments in the same order, and that order, not the SELECT's column
 * order, decides which @p number each value gets.
 */
using System.Data;

namespace ZAdmin
{
    public static class Contacts_Lists
    {
        public static DataTable GetLists()
        {
            return Db.Query("SELECT id, name, category, sort, sort2, sort3, nameclick, paging, pagingresults, cpp, columns, " +
                            "detail, detailtext, visibles FROM contacts_lists ORDER BY name");
        }

        public static void AddContactsList(string name, int category, int sort, bool nameClick, bool paging, int cpp, int columns,
                                           bool detail, string detailText, string visibles, bool pagingResults, int sort2, int sort3)
        {
            // Columns and arguments line up one to one: pagingresults comes after visibles here,
            // so pagingResults is @p10 rather than sitting next to paging.
            Db.Execute("INSERT INTO contacts_lists (name, category, sort, nameclick, paging, cpp, columns, detail, detailtext, " +
                       "visibles, pagingresults, sort2, sort3) VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8, @p9, @p10, @p11, @p12)",
                       name, category, sort, nameClick, paging, cpp, columns, detail, detailText, visibles, pagingResults, sort2, sort3);
        }

        public static void SaveContactsList(int id, string name, int category, int sort, bool nameClick, bool paging, int cpp, int columns,
                                            bool detail, string detailText, string visibles, bool pagingResults, int sort2, int sort3)
        {
            // The thirteen settings are @p0 to @p12 and id follows as @p13.
            Db.Execute("UPDATE contacts_lists SET name = @p0, category = @p1, sort = @p2, nameclick = @p3, paging = @p4, cpp = @p5, " +
                       "columns = @p6, detail = @p7, detailtext = @p8, visibles = @p9, pagingresults = @p10, sort2 = @p11, " +
                       "sort3 = @p12 WHERE id = @p13",
                       name, category, sort, nameClick, paging, cpp, columns, detail, detailText, visibles, pagingResults, sort2, sort3, id);
        }

        public static void DeleteContactsList(int id)
        {
            Db.Execute("DELETE FROM contacts_lists WHERE id = @p0", id);
        }
    }
}
