/*
 * Reads and writes the articles_lists table through Db, where each row holds the display settings
 * of one article list. The shared column list keeps the SELECT and the INSERT in step, and the
 * positional parameters of each statement follow the order of the method's arguments.
 */
using System.Data;

namespace ZAdmin
{
    public static class ArticlesList
    {
        /// <summary>
        /// Order matters: AddList's arguments map to these columns by position, so a new column
        /// must go in here, in the VALUES list and in the argument list at the same place.
        /// </summary>
        private const string fields = "name, categories, leading, intro, columns, links, ordering, spaging, spaging_results, " +
                                      "stitle, sclickable, sauthor, sdate, shits, hits_text, sreadmore, readmore_text";

        public static DataTable GetArticlesLists()
        {
            return Db.Query("SELECT id, " + fields + " FROM articles_lists ORDER BY name");
        }

        public static void AddList(string name, string categories, int leading, int intro, int columns, int links,
                                   string ordering, bool paging, bool pagingResults, bool titleVisible, bool titleClickable,
                                   bool showAuthor, bool showDate, bool showHits, string hitsText, bool showReadMore, string readMoreText)
        {
            // Db numbers parameters by argument position, so name is @p0 and readMoreText is @p16.
            Db.Execute("INSERT INTO articles_lists (" + fields + ") VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, " +
                       "@p8, @p9, @p10, @p11, @p12, @p13, @p14, @p15, @p16)",
                       name, categories, leading, intro, columns, links, ordering, paging, pagingResults,
                       titleVisible, titleClickable, showAuthor, showDate, showHits, hitsText, showReadMore, readMoreText);
        }

        public static void SaveList(int id, string name, string categories, int leading, int intro, int columns, int links,
                                    string ordering, bool paging, bool pagingResults, bool titleVisible, bool titleClickable,
                                    bool showAuthor, bool showDate, bool showHits, string hitsText, bool showReadMore, string readMoreText)
        {
            // The seventeen settings are @p0 to @p16 in the order of fields, and id comes last as
            // @p17.
            Db.Execute("UPDATE articles_lists SET name = @p0, categories = @p1, leading = @p2, intro = @p3, columns = @p4, " +
                       "links = @p5, ordering = @p6, spaging = @p7, spaging_results = @p8, stitle = @p9, sclickable = @p10, " +
                       "sauthor = @p11, sdate = @p12, shits = @p13, hits_text = @p14, sreadmore = @p15, readmore_text = @p16 " +
                       "WHERE id = @p17",
                       name, categories, leading, intro, columns, links, ordering, paging, pagingResults,
                       titleVisible, titleClickable, showAuthor, showDate, showHits, hitsText, showReadMore, readMoreText, id);
        }

        public static void DeleteArticlesList(int id)
        {
            // An id with no row deletes nothing and raises no error.
            Db.Execute("DELETE FROM articles_lists WHERE id = @p0", id);
        }
    }
}
