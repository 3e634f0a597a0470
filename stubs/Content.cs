// Stand-in for XNA Game Studio 3.1 (Microsoft.Xna.Framework.Content), written for this game; not
// the framework. Assets are plain files under RootDirectory beside the exe: an image for a
// Texture2D, the .spritefont XML description for a SpriteFont, a sound file for a SoundEffect or a
// Song. Effects are not rendered, so they need no file.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Xml.Linq;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Media;

namespace Microsoft.Xna.Framework.Content
{
    public class ContentLoadException : Exception
    {
        public ContentLoadException(string message) : base(message) { }
    }

    public class ContentManager
    {
        private readonly Dictionary<string, object> loaded = new Dictionary<string, object>();

        public string RootDirectory { get; set; }

        public T Load<T>(string assetName)
        {
            string name = assetName.Replace('\\', '/');
            if (!loaded.ContainsKey(name))
                loaded[name] = Read(typeof(T), name);
            return (T)loaded[name];
        }

        private object Read(Type type, string name)
        {
            if (type == typeof(Effect))
                return new Effect();
            string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, RootDirectory, name);
            string file = path + (type == typeof(Texture2D) ? ".png" : type == typeof(SpriteFont) ? ".spritefont" : ".wav");
            if (!File.Exists(file))
                throw new ContentLoadException("File not found: " + file);
            if (type == typeof(Texture2D))
                return new Texture2D(new Bitmap(file));
            if (type == typeof(SoundEffect))
                return new SoundEffect(name);
            if (type == typeof(Song))
                return new Song(name);
            XElement font = XDocument.Load(file).Root.Element("Asset");
            FontStyle style = font.Element("Style").Value == "Bold" ? FontStyle.Bold : FontStyle.Regular;
            return new SpriteFont(new Font(font.Element("FontName").Value, float.Parse(font.Element("Size").Value), style, GraphicsUnit.Point));
        }
    }
}
