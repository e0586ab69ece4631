/*
 * Plain data for one problem item: text or image, a line end point, and correct versus selected
 * numbers, with no change notification.
 */
using System.Windows;

namespace RenraVex
{
    public class AttachmentProblemItemInfo
    {
        public int Id { get; set; }

        public string Text { get; set; }

        public byte[] ImageBytes { get; set; }

        public string ImageUrl { get; set; }

        public bool IsImage { get; set; }

        public Point LinePoint { get; set; }

        public int CorrectNo { get; set; }

        public int SelectedNo { get; set; }

        public bool IsSelected { get; set; }

        public bool IsLine { get; set; }
    }
}
