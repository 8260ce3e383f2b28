/*
 * Shows one item of ItemsSource at a time: whenever SelectedItem changes, its handler makes the
 * new value the Content, or null when the value is not a View. A left swipe calls Move with +1 and
 * a right swipe calls it with -1, so swipes only change SelectedItem and the change handler swaps
 * the content.
 */
using System.Collections;
using System.Linq;
using Xamarin.Forms;

namespace Mobile.Controls
{
	/// <summary>
	/// Shows the selected page of ItemsSource; a swipe to the left or right selects the next or
	/// the previous page.
	/// </summary>
	public class CarouselLayout : ContentView
	{
		public static readonly BindableProperty ItemsSourceProperty =
			BindableProperty.Create (nameof(ItemsSource), typeof(IEnumerable), typeof(CarouselLayout));

		public static readonly BindableProperty SelectedItemProperty =
			BindableProperty.Create (nameof(SelectedItem), typeof(object), typeof(CarouselLayout), null, BindingMode.TwoWay,
				propertyChanged: (b, o, n) => ((CarouselLayout)b).Content = n as View);

		public CarouselLayout ()
		{
			var swipeLeft = new SwipeGestureRecognizer { Direction = SwipeDirection.Left };
			swipeLeft.Swiped += (s, e) => Move (1);
			var swipeRight = new SwipeGestureRecognizer { Direction = SwipeDirection.Right };
			swipeRight.Swiped += (s, e) => Move (-1);
			GestureRecognizers.Add (swipeLeft);
			GestureRecognizers.Add (swipeRight);
		}

		public IEnumerable ItemsSource {
			get { return (IEnumerable)GetValue (ItemsSourceProperty); }
			set { SetValue (ItemsSourceProperty, value); }
		}

		public object SelectedItem {
			get { return GetValue (SelectedItemProperty); }
			set { SetValue (SelectedItemProperty, value); }
		}

		void Move (int step)
		{
			var pages = ItemsSource.Cast<object> ().ToList ();
			// A SelectedItem that is not in the list gives IndexOf -1, so a left swipe then
			// selects index 0. With 3 pages and the last one selected, a left swipe gives index 3,
			// which fails the range check, so nothing changes.
			var index = pages.IndexOf (SelectedItem) + step;
			if (index >= 0 && index < pages.Count)
				SelectedItem = pages [index];
		}
	}
}
