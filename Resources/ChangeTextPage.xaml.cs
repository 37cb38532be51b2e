/*
 * Lets the user edit the text and picture attached to one entry of a keyboard key. Shell
 * navigation sets TK with a comma-separated address, and its setter resolves the key's
 * ContentStore and loads the entry's stored text and image name into the page. Picking a file
 * writes it into the local application data folder under a new name. Save writes the text and
 * image name back to the store, then navigates away after one second. TK must be set before Save
 * runs, because Save reparses the stored address and uses the store that TK resolved.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Input;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;

namespace App.Resources
{
    [QueryProperty(nameof(TK), nameof(TK))]
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChangeTextPage : ContentPage
    {
        #region Fields
        /// <summary>
        /// The key's store, resolved in the TK setter; Save writes into it.
        /// </summary>
        ContentStore store;
        /// <summary>
        /// The raw query value, kept so Save can reparse the trailing entry id.
        /// </summary>
        string? parameters;
        /// <summary>
        /// File name of the chosen picture, relative to the local application data folder; empty
        /// means there is no picture.
        /// </summary>
        string imageName = string.Empty;
        #endregion

        #region Constructors and Destructors
        public ChangeTextPage()
        {
            this.InitializeComponent();
            this.BindingContext = this;
        }
        #endregion

        #region Properties
        public string TK
        {
            set
            {
                this.parameters = value;
                // Parts 0 to 3 select the layout, block, row and key, and the last part is the
                // entry id. For "main,1,2,3,7" this is key 3 of row 2 of block 1 in layout main,
                // with id 7. With only four parts, the key index also serves as the id.
                var parts = this.parameters.Split(',');
                store = AppState.Catalog.LoadKeyboard(parts[0])
                    .Block(int.Parse(parts[1]))
                    .Row(int.Parse(parts[2]))
                    .Key(int.Parse(parts[3]));
                var id = int.Parse(parts.Last());
                var text = this.store.GetText((StatusCode)id);
                // If the stored text is empty, the entry keeps whatever it already shows.
                if (!string.IsNullOrEmpty(text))
                {
                    this.txtEntry.Text = text;
                }

                text = this.store.GetImage(id);
                if (!string.IsNullOrEmpty(text))
                {
                    this.imageName = text;
                    // Stored image names are relative, so they are resolved against the same
                    // folder the picker writes to.
                    var path = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), this.imageName);
                    this.imgButton.Source = ImageSource.FromFile(path);
                }
            }
        }
        #endregion

        public ICommand BackCommand
        {
            get;
        }

        #region Methods
        private void OnSaveClicked(object? sender, EventArgs e)
        {
            // Save goes ahead if either text or a picture is present. Whitespace-only text with no
            // picture does nothing.
            if (!string.IsNullOrWhiteSpace(this.txtEntry.Text) || !string.IsNullOrWhiteSpace(this.imageName))
            {
                int id = int.Parse(this.parameters.Split(',').Last());
                this.store.SetImage(id, this.imageName);
                this.store.SetText((StatusCode)id, this.txtEntry.Text);
                // Disabling the entry means its text cannot change between saving and leaving the
                // page.
                this.txtEntry.IsEnabled = false;

                // The timer fires once after one second, and the navigation inside it is
                // dispatched to the UI thread.
                this.Dispatcher.StartTimer(TimeSpan.FromSeconds(1.0), () =>
                {
                    this.Dispatcher.Dispatch(async () =>
                    {
                        await Shell.Current.GoToAsync(EmbeddedStringTable.Instance[8]);
                    });

                    return false; // stop the timer
                });
            }
        }

        /// <summary>Handles the Clicked event of the Button control.</summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="eventArgs">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private async void OnImageButtonClicked(object? sender, EventArgs eventArgs)
        {
            // A command parameter of "0" picks a new picture. Any other value clears it, and Save
            // then stores an empty name.
            if ((sender as Button).CommandParameter as string == "0")
            {
                // A fresh name is made for every pick, so the image file is never overwritten
                // under a name the store may still hold until Save; the name is kept only once its
                // file is written.
                var newName = Guid.NewGuid().GetHashCode().ToString();
                var imagePath = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), newName);
                var tempPath = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), EmbeddedStringTable.Instance[90]);
                // The picker writes into a fixed temporary file, which is moved to the new name
                // only when a result comes back.
                var stream = new FileStream(tempPath, FileMode.Create);
                var fileTypes = new List<string>() { EmbeddedStringTable.Instance[91], EmbeddedStringTable.Instance[92], EmbeddedStringTable.Instance[94] };
                var result = await DeviceManagerBase.Instance.UploadFile(fileTypes, stream);
                stream.Close();
                // An empty result leaves the current picture and image name unchanged.
                if (!string.IsNullOrEmpty(result))
                {
                    if (File.Exists(imagePath))
                    {
                        File.Delete(imagePath);
                    }

                    File.Move(tempPath, imagePath);
                    this.imageName = newName;
                    this.imgButton.Source = ImageSource.FromFile(imagePath);
                }
            }
            else
            {
                this.imageName = string.Empty;
                this.imgButton.Source = null;
            }
        }
        #endregion
    }
}
