namespace Prism.Runtime.Common.Resources
{
    #region using directives

    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Drawing.Imaging;
    using System.IO;

    #endregion using directives

    /// <summary>
    /// The frames of an animated GIF read from a stream, with each frame's delay in milliseconds.
    /// Loaded by ResourceExtractor.GetAnimatedGif and played by the canvas AnimatedGifAnimation.
    /// </summary>
    public class AnimatedGif
    {
        // GIF frame delay property (PropertyTagFrameDelay): one 4-byte value per frame, in 1/100 s.
        private const int FrameDelayProperty = 0x5100;

        private readonly List<Image> _frames = new List<Image>();
        private readonly List<int> _delays = new List<int>();

        public int Width { get { return Size.Width; } }

        public int Height { get { return Size.Height; } }

        public Size Size { get; private set; }

        /// <summary>
        /// Decodes every frame of the GIF. A null stream throws, as ResourceExtractor relies on.
        /// </summary>
        public void Read(Stream stream)
        {
            if (stream == null)
            {
                throw new ArgumentNullException("stream");
            }

            _frames.Clear();
            _delays.Clear();

            using (Image image = Image.FromStream(stream))
            {
                Size = image.Size;

                FrameDimension time = new FrameDimension(image.FrameDimensionsList[0]);
                int count = image.GetFrameCount(time);

                for (int i = 0; i < count; i++)
                {
                    image.SelectActiveFrame(time, i);
                    _frames.Add(new Bitmap(image));
                    _delays.Add(ReadDelay(image, i));
                }
            }
        }

        /// <summary>
        /// GDI+ keeps all frames' delays in one table; libgdiplus (Mono) gives only the active
        /// frame's value. A still GIF has no delay table and gets 0.
        /// </summary>
        private static int ReadDelay(Image image, int frame)
        {
            if (Array.IndexOf(image.PropertyIdList, FrameDelayProperty) < 0)
            {
                return 0;
            }

            byte[] delays = image.GetPropertyItem(FrameDelayProperty).Value;
            int offset = delays.Length >= (frame + 1) * 4 ? frame * 4 : 0;
            return delays.Length >= offset + 4 ? BitConverter.ToInt32(delays, offset) * 10 : 0;
        }

        public int GetFrameCount()
        {
            return _frames.Count;
        }

        public Image GetFrame(int index)
        {
            return _frames[index];
        }

        /// <summary>
        /// The delay of the frame in milliseconds.
        /// </summary>
        public int GetDelay(int index)
        {
            return _delays[index];
        }
    }
}
