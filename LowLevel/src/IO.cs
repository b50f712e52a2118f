/*
 * Offers file helpers: XML load and save checked against a schema embedded in the assembly,
 * recursive directory copy, and text-file writing. SaveXml calls LoadXml on the file it just
 * wrote, so both must get the same schema resource name.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using System.Reflection;

namespace LowLevel
{
	public class IO
	{
		/// <summary>
		/// Shared by every LoadXml call, including the one made by SaveXml.
		/// </summary>
		public static ValidationType ValidationType = ValidationType.Auto;

		/// <summary>
		/// The schema resource is looked up by name in T's assembly, scoped to T's namespace, and
		/// the XML file at path is then read and validated against it.
		/// </summary>
		public static T LoadXml<T>(String path, String name) where T : class
		{
			Type type = typeof(T);
			XmlReaderSettings settings = new XmlReaderSettings();
			using (XmlReader r = XmlReader.Create(
				type.Assembly.GetManifestResourceStream(type, name)))
			{
				settings.Schemas.Add(null, r);
			}
			settings.ValidationType = ValidationType;
			settings.CloseInput = true;
			using (XmlReader r = XmlReader.Create(File.OpenText(path), settings))
			{
				return new XmlSerializer(type).Deserialize(r) as T;
			}
		}
		public static void SaveXml<T>(T o, String path, String name) where T : class
		{
			XmlWriterSettings settings = new XmlWriterSettings();
			settings.Indent = true;
			using (XmlWriter w = XmlWriter.Create(path, settings))
			{
				new XmlSerializer(typeof(T)).Serialize(w, o);
			}
			// test it
			LoadXml<T>(path, name);
		}

		/// <summary>
		/// A file is copied into dest, overwriting any copy there. For a directory, dest is first
		/// deleted entirely and then rebuilt recursively.
		/// </summary>
		public static void XCopy(String source, String dest)
		{
			if (File.Exists(source)) 
			{ 
				File.Copy(source, Path.Combine(dest, Path.GetFileName(source)), true);
			}
			else 
			{
				if (Directory.Exists(dest)) 
				{ 
					Directory.Delete(dest, true);
				}
				Directory.CreateDirectory(dest);
				foreach (FileInfo fInfo in new DirectoryInfo(source).GetFiles())
					File.Copy(fInfo.FullName, Path.Combine(dest, fInfo.Name));
				foreach (DirectoryInfo dInfo in new DirectoryInfo(source).GetDirectories())
					XCopy(dInfo.FullName, Path.Combine(dest, dInfo.Name));
			}
		}

		/// <summary>
		/// Writes the target's length, '#', then the target; for example, "\Windows\app.exe"
		/// becomes "16#\Windows\app.exe".
		/// </summary>
		public static void CreateShortcut(String shortcut, String target)
		{
			WriteAllText(shortcut, String.Format("{0}#{1}", target.Length, target));
		}

		public static void WriteAllText(String path, String contents)
		{
			using (TextWriter w = File.CreateText(path))
			{
				w.Write(contents);
			}
		}
	}
}
