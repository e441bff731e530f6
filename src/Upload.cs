using System;
using System.IO;
using System.Linq;
using System.Web;

namespace CyveDex.Controllers
{
    /// <summary>Uploaded files: a picture is kept under a new name of its own in its folder, so an upload is never a
    /// page that the server runs, nor takes the place of another upload.</summary>
    public static class Upload
    {
        static readonly string[] Pictures = { ".jpg", ".jpeg", ".png", ".gif", ".bmp", ".webp" };

        /// <summary>Whether the file's extension is one of a picture's, or one of those given.</summary>
        public static bool IsPicture(HttpPostedFileBase file, params string[] others)
        {
            string extension = Path.GetExtension(file.FileName).ToLowerInvariant();
            return Pictures.Contains(extension) || others.Contains(extension);
        }

        /// <summary>A new file name that keeps the file's extension.</summary>
        public static string Name(HttpPostedFileBase file)
        {
            return Guid.NewGuid().ToString("N") + Path.GetExtension(file.FileName).ToLowerInvariant();
        }
    }
}
