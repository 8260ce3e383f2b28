/*
 * Shows an onboarding page that teaches favoriting: a help label, then a white list of two sample
 * competitions and a white list of two sample routines, then Continue and skip buttons. The
 * constructor first fills the two lists, then builds controls bound to them, then wires up the
 * buttons. Each step reads fields that the step before it sets. Both buttons replace the main page
 * with a new LoginView.
 */
using System;
using Xamarin.Forms;
using Mobile.Models;
using System.Collections.Generic;
using Mobile.Controls;
using Mobile.Helpers;
using Mobile.Views;

namespace Mobile.Navigation.Onboarding
{
	public class Favoriting : ContentPage
	{
		Label lblHelp, lblRoutine, lblEvent;
		ListView lvEvents, lvRoutines;

		/// <summary>
		/// Hold the rows for the two lists; they are built once in GenerateData and handed directly
		/// to the list views as their ItemsSource.
		/// </summary>
		List<Routine> listRout;
		List<Competition> listComp;
		Button btnContinue, btnSkip;

		/// <summary>
		/// GenerateData must run before SetupUI, because SetupUI assigns listComp and listRout as
		/// ItemsSource and would otherwise bind null; SetupBindings must run last, because the
		/// buttons it attaches handlers to only exist once SetupUI has created them.
		/// </summary>
		public Favoriting()
		{
			GenerateData ();
			SetupUI ();
			SetupBindings ();
		}

		/// <summary>
		/// Builds two routines that differ only in routine name and form ID (87564 and 87574), both
		/// already marked favorite and liked, and two active competitions named Event A and Event
		/// B.
		/// </summary>
		void GenerateData()
		{
			listRout = new List<Routine> ();
			listRout.Add (new Routine () { 
				AgeFrom = 8, 
				AgeTo = 10, 
				Division = "SomeDivision", 
				IsFavorite = true, 
				IsLiked = true, 
				Level = "Intermediate", 
				Rating = 0, 
				students = new List<Student>(), 
				StyleCategory = "Style",
				paidEntryForm = new PaidEntryForm()
				{
					RoutineName = "I'm a little teapot",
					PaidFormID = 87564
				}
			});
			listRout.Add (new Routine () { 
				AgeFrom = 8, 
				AgeTo = 10, 
				Division = "SomeDivision", 
				IsFavorite = true, 
				IsLiked = true, 
				Level = "Intermediate", 
				Rating = 0, 
				students = new List<Student>(), 
				StyleCategory = "Style",
				paidEntryForm = new PaidEntryForm()
				{
					RoutineName = "I'm not a little teapot",
					PaidFormID = 87574
				}
			});


			listComp = new List<Competition> ();
			// Each competition starts at the moment the page is built and ends two days later.
			listComp.Add (new Competition () { 
				Active = true, 
				CompetitionName = "Event A",
				StartDate = DateTime.Now,
				EndDate = DateTime.Now.AddDays(2)
			});
			listComp.Add (new Competition () { 
				Active = true, 
				CompetitionName = "Event B" ,
				StartDate = DateTime.Now,
				EndDate = DateTime.Now.AddDays(2)
			});
		}

		void SetupBindings()
		{
			// Both lead on to sign-in, as the welcome page's skip does.
			btnContinue.Clicked += (s, e) => {
				((App)Application.Current).SetMainPage (new LoginView (), true);
			};
			// Each tap builds a fresh LoginView instead of reusing an existing page.
			btnSkip.Clicked += (s, e) => {
				((App)Application.Current).SetMainPage (new LoginView (), true);
			};
		}

		void SetupUI()
		{
			BackgroundColor = Colors.Accent;

			lblHelp = new Label(){ 
				TextColor = Color.White, 
				Opacity = AppSettings.PrimaryOpacity,
				Text = "Favorite events & routines by tapping the heart icon for easy access and update notifications.",
				FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
				HorizontalOptions = LayoutOptions.Center
			};

			lblEvent = new Label () { 
				TextColor = Color.White, 
				Opacity = AppSettings.PrimaryOpacity,
				Text = "Events:",
				FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label))
			};

			lblRoutine = new Label () { 
				TextColor = Color.White, 
				Opacity = AppSettings.PrimaryOpacity,
				Text = "Routines:",
				FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label))
			};

			// Rows are rendered with FakeEventCell and FakeRoutineCell; HasUnevenRows lets each
			// cell set its own height.
			lvEvents = new ListView () {
				ItemTemplate = new DataTemplate(typeof(FakeEventCell)),
				ItemsSource = listComp,
				HasUnevenRows = true,
				BackgroundColor = Color.White
			};

			lvRoutines = new ListView () {
				ItemTemplate = new DataTemplate(typeof(FakeRoutineCell)),
				ItemsSource = listRout,
				HasUnevenRows = true,
				BackgroundColor = Color.White
			};

			// Eight equal star columns hold the list, which is centred with one empty column of
			// margin on each side.
			var gridEvents = new Grid(){ColumnDefinitions = {
					new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star)},
					new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star)},
					new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star)},
					new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star)},
					new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star)},
					new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star)},
					new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star)},
					new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star)}
				},
				RowDefinitions = {
					new RowDefinition {Height = new GridLength (1, GridUnitType.Star)}
				}
			};

			// The arguments are left, right, top and bottom, and right is exclusive, so the list
			// covers columns 1 through 6: six of eight columns, or 75% of the width.
			gridEvents.Children.Add (lvEvents, 1, 7, 0, 3);

			var gridRoutines = new Grid(){ColumnDefinitions = {
					new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star)},
					new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star)},
					new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star)},
					new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star)},
					new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star)},
					new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star)},
					new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star)},
					new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star)}
				},
				RowDefinitions = {
					new RowDefinition {Height = new GridLength (1, GridUnitType.Star)}
				}
			};

			// Uses the same span as the events grid, so both lists line up with identical side
			// margins.
			gridRoutines.Children.Add (lvRoutines, 1, 7, 0, 3);


			btnContinue = new Button {
				TextColor = Color.White,
				FontSize = Device.GetNamedSize (NamedSize.Large, typeof(Button)),
				Text = "Continue",
				Opacity = AppSettings.PrimaryOpacity,
				HorizontalOptions = LayoutOptions.Center,
				BackgroundColor = Color.Transparent
			};

			// Secondary opacity, a medium font and bottom-right placement make skip read as weaker
			// than Continue.
			btnSkip = new Button {
				TextColor = Color.White,
				FontSize = Device.GetNamedSize (NamedSize.Medium, typeof(Button)),
				Text = "skip >",
				Opacity = AppSettings.SecondaryOpacity,
				HorizontalOptions = LayoutOptions.End,
				VerticalOptions = LayoutOptions.End,
				BackgroundColor = Color.Transparent
			};

			// Children stack top to bottom in this order, with AppSettings.PaddingSize applied on
			// all four sides.
			var container = new StackLayout () {
				Padding = new Thickness (AppSettings.PaddingSize),
				Children = { lblHelp, lblEvent, gridEvents, lblRoutine, gridRoutines, btnContinue, btnSkip }
			};

			Content = container;
		}
	}
}
