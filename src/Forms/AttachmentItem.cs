/*
 * A bindable attachment entry that stores a type and a path, from which it derives a display name
 * and a File or Folder label; each setter that changes its value also raises notifications for the
 * derived properties.
 */
using System;
using System.ComponentModel;

namespace MultiDocWebView.UI.Forms
{
    public class AttachmentItem : INotifyPropertyChanged
    {
        private AttachmentType _type;
        private string _path;

        public AttachmentItem()
        {
        }

        public AttachmentItem(AttachmentType type, string path)
        {
            _type = type;
            _path = path;
        }

        public AttachmentType Type
        {
            get { return _type; }
            set
            {
                // Nothing is raised unless the value really changes; TypeText and Name are raised
                // too, because bound views read them rather than the field.
                if (_type != value)
                {
                    _type = value;
                    OnPropertyChanged("Type");
                    OnPropertyChanged("TypeText");
                    OnPropertyChanged("Name");
                }
            }
        }

        public string Path
        {
            get { return _path; }
            set
            {
                // string.Equals here is ordinal and null-safe, so setting null twice raises
                // nothing.
                if (!string.Equals(_path, value))
                {
                    _path = value;
                    OnPropertyChanged("Path");
                    OnPropertyChanged("Name");
                }
            }
        }

        public string TypeText
        {
            get
            {
                // Any value other than Folder reads as File.
                return _type != AttachmentType.Folder ? "File" : "Folder";
            }
        }

        public string Name
        {
            get
            {
                if (string.IsNullOrEmpty(_path))
                {
                    return string.Empty;
                }
                try
                {
                    // Trailing separators are cut first, so C:\Docs\Reports\ yields Reports; for
                    // C:\ the name is empty and the trimmed C: is shown instead.
                    string trimmed = _path.TrimEnd(System.IO.Path.DirectorySeparatorChar, System.IO.Path.AltDirectorySeparatorChar);
                    string name = System.IO.Path.GetFileName(trimmed);
                    return string.IsNullOrEmpty(name) ? trimmed : name;
                }
                catch
                {
                    return _path;
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
