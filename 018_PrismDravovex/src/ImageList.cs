/*
 * Holds an ordered list of WPF image sources behind a forgiving API: an out-of-range read returns
 * null instead of throwing, and null images are ignored on add and remove. CopyTo copies from the
 * start of the list into an Array at an offset. GetEnumerator hands out the list's own struct
 * enumerator, so a foreach over the collection needs no interface boxing.
 */
namespace Prism.Dravovex
{
    using System;
    using System.Collections.Generic;
    using System.Windows.Media;

    //-------------------------------------
    public class ImageList
    {
        //-------------------------------------
        private List<ImageSource> _images;

        //-------------------------------------
        public ImageList()
        {
            _images = new List<ImageSource>();
        }

        //-------------------------------------
        public ImageSource this[int index]
        {
            get
            {
                if (index < 0 || index >= _images.Count)
                {
                    return null;
                }

                return _images[index];
            }
        }

        //-------------------------------------
        public void Clear()
        {
            _images.Clear();
        }

        //-------------------------------------
        public void Add(ImageSource image)
        {
            if (image == null)
            {
                return;
            }

            _images.Add(image);
        }

        //-------------------------------------
        public void Remove(ImageSource image)
        {
            if (image == null)
            {
                return;
            }

            // Add does not check for duplicates, so the same image can appear more than once;
            // List.Remove takes out only the first match.
            _images.Remove(image);
        }

        //-------------------------------------
        public bool IsSynchronized => false;

        //-------------------------------------
        public int Count => _images.Count;

        //-------------------------------------
        public void CopyTo(Array array, int index)
        {
            // The copy stops at whichever runs out first, the list or the array slots after index;
            // e.g. 5 images into a 4-slot array at index 1 copies images 0 to 2 into slots 1 to 3.
            for (var i = 0; i < Math.Min(Count, array.Length - index); i++)
            {
                array.SetValue(_images[i], index + i);
            }
        }

        //-------------------------------------
        public List<ImageSource>.Enumerator GetEnumerator()
        {
            return _images.GetEnumerator();
        }
    }
}
