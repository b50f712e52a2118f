// STAND-IN for the product's missing art: writes blank placeholder images under the names the code
// asks for, as listed in images.txt. Built and run under mono by PlaceholderArt.targets.
//
// Usage: PlaceholderArt.exe <images.txt> <assembly> <output folder>
//   "files" sets:     <output>/files/<prefix>.<file name>, saved as BMP or JPEG by the extension
//   "resources" sets: <output>/<base>.resources, each key a System.Drawing.Bitmap
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Resources;
using System.Text.RegularExpressions;

static class PlaceholderArt
{
    static int Main(string[] args)
    {
        string assembly = args[1], output = args[2];
        Directory.CreateDirectory(Path.Combine(output, "files"));
        string kind = null, set = null;
        ResourceWriter writer = null;
        foreach (string raw in File.ReadAllLines(args[0]))
        {
            string line = raw.Trim();
            if (line.Length == 0 || line.StartsWith("#")) continue;
            Match header = Regex.Match(line, @"^\[(\S+) (files|resources) (\S+)\]$");
            if (header.Success)
            {
                if (writer != null) { writer.Close(); writer = null; }
                kind = header.Groups[1].Value == assembly ? header.Groups[2].Value : null;
                set = header.Groups[3].Value;
                if (kind == "resources") writer = new ResourceWriter(Path.Combine(output, set + ".resources"));
                continue;
            }
            if (kind == null) continue;
            Match item = Regex.Match(line, @"^(.+?)(?: (\d+)x(\d+))?(?: x(\d+))?$");
            string name = item.Groups[1].Value;
            Match size = item.Groups[2].Success ? item : Regex.Match(name, @"_(\d+)x(\d+)");
            if (!size.Success) throw new FormatException("no size for " + name);
            int offset = item.Groups[2].Success ? 2 : 1;
            int w = int.Parse(size.Groups[offset].Value), h = int.Parse(size.Groups[offset + 1].Value);
            int frames = item.Groups[4].Success ? int.Parse(item.Groups[4].Value) : 1;
            Bitmap bmp = Blank(w * frames, h);
            if (kind == "resources")
                writer.AddResource(name, bmp); // serialized when the writer closes
            else
                bmp.Save(Path.Combine(output, "files", set + "." + name),
                    name.EndsWith(".jpg", StringComparison.OrdinalIgnoreCase) ? ImageFormat.Jpeg : ImageFormat.Bmp);
        }
        if (writer != null) writer.Close();
        return 0;
    }

    // A light grey frame with a darker outline, so a placeholder is seen where it is drawn.
    static Bitmap Blank(int width, int height)
    {
        Bitmap bmp = new Bitmap(width, height, PixelFormat.Format24bppRgb);
        using (Graphics g = Graphics.FromImage(bmp))
        {
            g.Clear(Color.Gainsboro);
            g.DrawRectangle(Pens.Gray, 0, 0, width - 1, height - 1);
        }
        return bmp;
    }
}
