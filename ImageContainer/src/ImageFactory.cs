/*
 * Loads images embedded as manifest resources in the assembly that holds ImageFactory, and keeps
 * each successfully loaded one in a static cache keyed by the requested name. Repeat requests
 * return the same Bitmap instance, so callers share it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;

namespace ImageContainer
{
    public static class ImageFactory
    {
        /// <summary>
        /// Searched linearly with an exact, case-sensitive match on the requested name.
        /// </summary>
        static readonly List<KeyValuePair<string, Bitmap>> imgCache = new List<KeyValuePair<string, Bitmap>>();
        /// <summary>
        /// Filled from the first assembly passed in and reused on every later call.
        /// </summary>
        static string[] m_ManifestResourceNames = null;

        private static string[] GetManifestResourceNames(Assembly myAssembly)
        {
            if (m_ManifestResourceNames == null)
            {
                m_ManifestResourceNames = myAssembly.GetManifestResourceNames();
            }
            return m_ManifestResourceNames;
        }
        public static Image GetImage(string imageName)
        {
            foreach (var item in imgCache)
            {
                if (item.Key.Equals(imageName)) { return item.Value; }
            }
            Bitmap bmp = null;
            Assembly myAssembly = Assembly.GetExecutingAssembly();
            try
            {
                // A resource whose name is the requested name or ends with it (or with it plus an
                // extension) is preferred; otherwise the first name containing the requested text is used.
                var names = GetManifestResourceNames(myAssembly);
                var resource_name = names.FirstOrDefault(x => x == imageName || x.EndsWith("." + imageName, StringComparison.Ordinal))
                    ?? names.FirstOrDefault(x => x.Contains("." + imageName + "."))
                    ?? names.FirstOrDefault(x => x.Contains(imageName));
                // When no name matches, resource_name is null and this call throws, which lands in
                // the catch block.
                Stream myStream = myAssembly.GetManifestResourceStream(resource_name);
                bmp = new Bitmap(myStream);
                imgCache.Add(new KeyValuePair<string, Bitmap>(imageName, bmp));
            }
            catch
            {
                // Any failure yields a blank 10 by 10 bitmap that is not cached, so a later
                // request for the same name tries the lookup again.
                bmp = new Bitmap(10, 10);
            }
            return bmp;
        }

    }
}
