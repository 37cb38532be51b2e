/*
 * Lists the items of the shared AppState.Catalog and opens ShortcutKeyPage through Shell
 * navigation, with the chosen or newly added item's id as the TK query parameter. Selection is
 * switched off before each navigation, and OnAppearing clears it and turns it back on.
 */
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using CommunityToolkit.Maui.Markup;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Font = Microsoft.Maui.Font;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
using Microsoft.Maui.Layouts;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Platform;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Application = Microsoft.Maui.Controls.Application;

namespace App.Resources;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class ShortcutKeyListPage : ContentPage
{
	public ShortcutKeyListPage()
	{
		InitializeComponent();
		
		this.BindingContext = AppState.Catalog;
	}

	protected override void OnAppearing()
	{
		base.OnAppearing();

		// Clearing the old selection lets the same item be picked again after returning.
		layoutList.SelectedItem = null;
		layoutList.SelectionMode = SelectionMode.Single;
	}

	private async void OnShortcutKeySelected(
		object sender,
		SelectionChangedEventArgs e)
	{
		MacroExpander? selected = e.CurrentSelection.FirstOrDefault()
			as MacroExpander;

		// Clearing SelectedItem re-raises this handler with an empty selection, which the null
		// check skips.
		if (selected != null)
		{
			(sender as CollectionView)!.SelectedItem
				= null;

			// Selection stays off until OnAppearing, so taps during navigation start no second
			// one.
			layoutList.SelectionMode
				= SelectionMode.None;

			// For an id of 7 the route is ShortcutKeyPage?TK=7.
			string url = $"{nameof(ShortcutKeyPage)}?TK={selected.id}";
			await Shell.Current.GoToAsync(url);
		}
	}

	private async void OnAddNewShortcutKey(
		object? sender,
		EventArgs e)
	{
		layoutList.SelectionMode
			= SelectionMode.None;

		// The item is created in the catalog first, so its id exists when the target page reads
		// it.
		MacroExpander selected =
			AppState.Catalog
				.AddNewItem();

		string url = $"{nameof(ShortcutKeyPage)}?TK={selected.id}";
		await Shell.Current.GoToAsync(url);
	}
}
