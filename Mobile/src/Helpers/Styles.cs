/*
 * Holds shared styles, each built once in a static field. Two of them show and start, or hide and
 * stop, an activity indicator together. One gives buttons the action colour with white text, and
 * one sets labels to the micro font size.
 */
using Xamarin.Forms;

namespace Mobile.Helpers
{
	/// <summary>
	/// Shared control styles.
	/// </summary>
	public class Styles
	{
		/// <summary>
		/// Visibility and IsRunning change together, so a hidden indicator never keeps spinning and
		/// a shown one never stands still.
		/// </summary>
		public static readonly Style ActivityIndicatorOn = new Style (typeof(ActivityIndicator)) {
			Setters = {
				new Setter { Property = VisualElement.IsVisibleProperty, Value = true },
				new Setter { Property = ActivityIndicator.IsRunningProperty, Value = true }
			}
		};

		public static readonly Style ActivityIndicatorOff = new Style (typeof(ActivityIndicator)) {
			Setters = {
				new Setter { Property = VisualElement.IsVisibleProperty, Value = false },
				new Setter { Property = ActivityIndicator.IsRunningProperty, Value = false }
			}
		};

		public static readonly Style ActionButton = new Style (typeof(Button)) {
			Setters = {
				new Setter { Property = VisualElement.BackgroundColorProperty, Value = Colors.Action },
				new Setter { Property = Button.TextColorProperty, Value = Colors.White }
			}
		};

		public static readonly Style ValidationLabel = new Style (typeof(Label)) {
			Setters = {
				new Setter { Property = Label.FontSizeProperty, Value = Device.GetNamedSize (NamedSize.Micro, typeof(Label)) }
			}
		};
	}
}
