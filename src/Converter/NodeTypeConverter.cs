/*
 * Maps a NodeType binding value to the relative path of its tree icon.
 */
using HDFSViewer.Enum;
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace HDFSViewer.Converter
{
    public class NodeTypeConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The cast throws for null or a non-NodeType value; a NodeType outside the three cases
            // yields null, so no image shows.
            NodeType type = (NodeType)value;
            if (type == NodeType.Directory)
                return "\\View\\SmallImage\\Directory.png";
            else if (type == NodeType.File)
                return "\\View\\SmallImage\\File.png";
            else if (type == NodeType.Root)
                return "\\View\\SmallImage\\Root.png";
            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Conversion back is refused, so the binding must be one-way.
            throw new NotSupportedException();
        }
    }
}
