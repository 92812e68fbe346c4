/*
 * Keeps coloring settings in the application configuration: one required flag and two brushes
 * stored as hex color strings. Each brush read parses the stored string anew, so every get returns
 * a fresh SolidColorBrush, and each set writes it back.
 */
using System.Configuration;
using System.Windows.Media;

namespace ModConflictDetector.Model.ColorSchemes
{
	/// <summary>
	/// Настройки окраски.
	/// </summary>
	public class ColoringType : ConfigurationElement
	{
		/// <summary>
		/// Прозрачность Фона.
		/// </summary>
		[ConfigurationProperty("floorTransparency", DefaultValue = true, IsRequired = true)]
		public bool FloorTransparency
		{
			get { return (bool)this["floorTransparency"]; }
			set { this["floorTransparency"] = value; }
		}

		/// <summary>
		/// Цвет кисти окраски.
		/// </summary>
		[ConfigurationProperty("foreground", IsRequired = true)]
		public SolidColorBrush Foreground
		{
			get { return new SolidColorBrush((Color)ColorConverter.ConvertFromString(base["foreground"].ToString())); }
			// Writes alpha first as #AARRGGBB, the form the getter parses back; opaque red (A=255,
			// R=255, G=0, B=0) becomes "#FFFF0000".
			set { this["foreground"] = string.Format("#{0:X2}{1:X2}{2:X2}{3:X2}", value.Color.A, value.Color.R, value.Color.G, value.Color.B); }
		}

		/// <summary>
		/// Текст цветовой схемы.
		/// </summary>
		[ConfigurationProperty("background", IsRequired = true)]
		public SolidColorBrush Background
		{
			get { return new SolidColorBrush((Color)ColorConverter.ConvertFromString(base["background"].ToString())); }
			set { this["background"] = string.Format("#{0:X2}{1:X2}{2:X2}{3:X2}", value.Color.A, value.Color.R, value.Color.G, value.Color.B); }
		}
	}
}
