/*
 * Draws one centred tab label per entry of TitleList, each in its own column of the grid's first
 * row, and bolds and colours the tab whose position matches SelectedItem's position in
 * ItemsSource. Titles and items are paired only by position. Setting TitleList rebuilds every tab,
 * while a change of ItemsSource or SelectedItem only restyles the existing ones. A tap on a tab
 * sets the two-way SelectedItem to the item at that tab's position.
 */
using System.Collections;
using System.Linq;
using Xamarin.Forms;
using Mobile.Helpers;

namespace Mobile.Controls
{
	/// <summary>
	/// One tab per title, in the grid's columns; the tab of the selected page is marked, and a tap
	/// on a tab selects its page.
	/// </summary>
	public class PagerIndicatorTabs : Grid
	{
		public static readonly BindableProperty TitleListProperty =
			BindableProperty.Create (nameof(TitleList), typeof(IEnumerable), typeof(PagerIndicatorTabs),
				propertyChanged: (b, o, n) => ((PagerIndicatorTabs)b).CreateTabs ());

		public static readonly BindableProperty ItemsSourceProperty =
			BindableProperty.Create (nameof(ItemsSource), typeof(IEnumerable), typeof(PagerIndicatorTabs),
				propertyChanged: (b, o, n) => ((PagerIndicatorTabs)b).MarkSelected ());

		public static readonly BindableProperty SelectedItemProperty =
			BindableProperty.Create (nameof(SelectedItem), typeof(object), typeof(PagerIndicatorTabs), null, BindingMode.TwoWay,
				propertyChanged: (b, o, n) => ((PagerIndicatorTabs)b).MarkSelected ());

		public IEnumerable TitleList {
			get { return (IEnumerable)GetValue (TitleListProperty); }
			set { SetValue (TitleListProperty, value); }
		}

		public IEnumerable ItemsSource {
			get { return (IEnumerable)GetValue (ItemsSourceProperty); }
			set { SetValue (ItemsSourceProperty, value); }
		}

		public object SelectedItem {
			get { return GetValue (SelectedItemProperty); }
			set { SetValue (SelectedItemProperty, value); }
		}

		void CreateTabs ()
		{
			Children.Clear ();
			var column = 0;
			foreach (var title in TitleList ?? new object[0]) {
				// Copied on each pass so every tap handler keeps its own column; a handler that
				// captured column would see its final count.
				var index = column;
				var tab = new Label { Text = title.ToString (), HorizontalTextAlignment = TextAlignment.Center, VerticalTextAlignment = TextAlignment.Center };
				var tap = new TapGestureRecognizer ();
				tap.Tapped += (s, e) => {
					if (ItemsSource != null)
						SelectedItem = ItemsSource.Cast<object> ().ElementAtOrDefault (index);
				};
				tab.GestureRecognizers.Add (tap);
				Children.Add (tab, column++, 0);
			}
			// Marks the new tabs at once, because a SelectedItem set before the titles arrived
			// found no tabs to style.
			MarkSelected ();
		}

		void MarkSelected ()
		{
			// With no ItemsSource, or with a SelectedItem that is not in it, index is -1, so every
			// tab gets the plain style.
			var index = ItemsSource == null ? -1 : ItemsSource.Cast<object> ().ToList ().IndexOf (SelectedItem);
			for (int i = 0; i < Children.Count; i++) {
				// CreateTabs adds only Labels; any other child placed in this grid would make this
				// cast throw.
				var tab = (Label)Children [i];
				tab.FontAttributes = i == index ? FontAttributes.Bold : FontAttributes.None;
				tab.TextColor = i == index ? Colors.Action : Colors.SecondaryText;
			}
		}
	}
}
