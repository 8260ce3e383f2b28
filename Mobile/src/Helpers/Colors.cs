/*
 * Palette of static Color fields parsed once from hex strings when the type loads; Color.FromHex
 * accepts the values with or without a leading hash.
 */
using System;
using Xamarin.Forms;

namespace Mobile.Helpers
{
	public class Colors
	{
		public static readonly Color MilesGreen = Color.FromHex ("#5cb85c");
		public static readonly Color MilesBlue = Color.FromHex ("#428bca");
		public static readonly Color White = Color.FromHex ("FFFFFF");
		public static readonly Color Black = Color.FromHex ("000000");
		public static readonly Color AndroidOffWhite = Color.FromHex ("F3F3F3");

		public static readonly Color Tertiary = Color.FromHex ("#E69FCD");
		public static readonly Color Secondary = Color.FromHex ("#BF4193");
		public static readonly Color Primary = Color.FromHex ("#4F1047");
		public static readonly Color Action = Color.FromHex ("#9d1d70");
		public static readonly Color Highlight = Color.FromHex ("fde8f5");
		public static readonly Color Accent = Color.FromHex ("#B98B45");

		/// <summary>
		/// BG holds the same value as Highlight, and Text the same as Action, so changing one of
		/// each pair leaves the other unchanged.
		/// </summary>
		public static readonly Color BG = Color.FromHex ("fde8f5");
		public static readonly Color Text = Color.FromHex ("9d1d70");
		public static readonly Color SecondaryText = Color.FromHex ("383838");
	}
}
