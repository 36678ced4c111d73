/*
 * Small stateless helpers for the pages: alert scripts registered to run when a page loads, a
 * loose e-mail pattern check, an image file-extension test, and rescaling of an uploaded picture
 * to JPEG at a given width. Each call stands alone and shares nothing with the others.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.UI;

namespace Utils
{
    public static class JavaScript
    {
        public static void Alert(string message, Page page)
        {
            // JavaScriptStringEncode escapes quotes and line breaks, so the message stays inside
            // the single-quoted literal.
            Register(page, "alert('" + HttpUtility.JavaScriptStringEncode(message) + "');");
        }

        public static void AlertAndRedirect(string message, string url, Page page)
        {
            Register(page, "alert('" + HttpUtility.JavaScriptStringEncode(message) + "'); window.location.href = '" +
                           HttpUtility.JavaScriptStringEncode(url) + "';");
        }

        private static void Register(Page page, string script)
        {
            // The script text doubles as its registration key, so the same script registered twice
            // in one request is emitted once; true makes ASP.NET add the script tags.
            page.ClientScript.RegisterStartupScript(page.GetType(), script, script, true);
        }
    }

    public static class Misc
    {
        public static bool IsValidEmail(string email)
        {
            return Regex.IsMatch(email, @"^[^@\s]+@[^@\s]+\.[^@\s]+$");
        }
    }

    public static class Imaging
    {
        public static bool IsImageExtension(string fileName)
        {
            // Lower-casing makes the test case-insensitive, so "Photo.JPG" passes; a name without
            // an extension gives "" and fails.
            string extension = Path.GetExtension(fileName).ToLowerInvariant();
            return extension == ".jpg" || extension == ".jpeg" || extension == ".png" || extension == ".gif";
        }

        /// <summary>
        /// The image as JPEG bytes, scaled to the width with its aspect ratio kept. The upload is
        /// read from a copy under its own name in tempFolder, which stays there when keepTempFile.
        /// </summary>
        public static byte[] ResizeImageWithAspect(int width, byte[] imageBytes, string fileName, string tempFolder, bool keepTempFile)
        {
            // GetFileName drops any folders from the upload name, so the copy lands directly in
            // tempFolder and overwrites a file of the same name.
            string tempFile = Path.Combine(tempFolder, Path.GetFileName(fileName));
            File.WriteAllBytes(tempFile, imageBytes);
            try
            {
                using (Image original = Image.FromFile(tempFile))
                {
                    // Multiplying as double keeps the ratio exact before rounding, and the result
                    // is at least 1: a 1600×900 image at width 400 gives 900*400/1600 = 225.
                    int height = Math.Max(1, (int)Math.Round((double)original.Height * width / original.Width));
                    using (Bitmap resized = new Bitmap(width, height))
                    using (Graphics graphics = Graphics.FromImage(resized))
                    using (MemoryStream jpeg = new MemoryStream())
                    {
                        // Clearing to white first gives any transparent areas of PNG or GIF
                        // sources a white background in the JPEG.
                        graphics.Clear(Color.White);
                        graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
                        graphics.DrawImage(original, 0, 0, width, height);
                        resized.Save(jpeg, ImageFormat.Jpeg);
                        return jpeg.ToArray();
                    }
                }
            }
            finally
            {
                // Runs after the bytes are returned or after an exception; by then the using has
                // disposed the image, which Image.FromFile keeps locked until disposal.
                if (!keepTempFile) File.Delete(tempFile);
            }
        }
    }
}
