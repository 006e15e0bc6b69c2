/*
 * Acts as the bridge between a MemoModel and its expanded dialog. It copies the model's position,
 * size, text, colors and visibility into bindable properties, and raises PropertyChanged for each
 * one. After construction, every setter except Visibility writes its value back into the model.
 * The model's X is the position of the memo icon, while Left is the dialog's edge, so the two are
 * converted into each other so that the dialog stays centred on the icon. Changes made to the
 * model's visible field elsewhere come back in through FieldValueChanged and update Visibility.
 */
namespace Sollador.DataSpider.WebStudio.Designer.Views.Memo
{
    using System.ComponentModel;
    using System.Windows;
    using System.Windows.Media;
    using Sollador.DataSpider.Framework.DataObjects;
    using Sollador.DataSpider.Framework.Util;
    using Sollador.DataSpider.WebStudio.Designer.Models.Script;

    /// <summary>
    /// ExpandedMemoViewModel
    /// </summary>
    public class ExpandedMemoViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Holds the model that all later edits are written into; RelatedModel exposes it.
        /// </summary>
        private readonly MemoModel memoModel;
        /// <summary>
        /// The icon width used in both directions of the Left and X conversion; it is fixed for the
        /// life of this view model.
        /// </summary>
        private readonly double iconWidth;

        private double top;
        private double left;
        private double width;
        private double height;
        private string text;
        private Color foreground;
        private Color background;
        private Visibility visibility;

        /// <summary>
        /// Stays false while the constructor loads values from the model, so those setters do not
        /// write the same values straight back. It is set once after loading, and from then on
        /// edits are written through.
        /// </summary>
        private readonly bool initialized;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="memoModel">Memo model for display</param>
        /// <param name="iconWidth">Origin memo icon width</param>
        public ExpandedMemoViewModel(MemoModel memoModel, double iconWidth)
        {
            // The handler runs through ThreadUtil.InvokeInMainThread, so the Visibility
            // notification is raised from that call rather than on the thread that changed the
            // field. It is registered before the fields are assigned.
            memoModel.FieldValueChanged += (field, args) =>
                {
                    ThreadUtil.InvokeInMainThread(() =>
                        {
                            // Only the visible field is mirrored; changes to any other field of
                            // the model are not copied into this view model.
                            if (field.Name == ComponentModel.KeyVisible)
                            {
                                Visibility = memoModel.IsVisible ? Visibility.Visible : Visibility.Collapsed;
                            }
                        });
                };

            this.memoModel = memoModel;
            this.iconWidth = iconWidth;
            this.Top = memoModel.Y;
            // For example, X 20, Width 200 and icon width 32 give 20 - 100 + 16 = -64. That value
            // is negative, so the model's X is used as Left instead.
            var left = CalculateLeft(memoModel, iconWidth);
            this.Left = left < 0 ? memoModel.X : left;
            this.Width = memoModel.Width;
            this.Height = memoModel.Height;
            this.Text = memoModel.Text;
            this.Foreground = Color.FromArgb(
                memoModel.ForegroundA,
                memoModel.ForegroundR,
                memoModel.ForegroundG,
                memoModel.ForegroundB);
            this.Background = Color.FromArgb(
                memoModel.BackgroundA, 
                memoModel.BackgroundR, 
                memoModel.BackgroundG, 
                memoModel.BackgroundB);
            // Set before the initialized flag, like the other properties, so loading raises
            // notifications but writes nothing back.
            this.Visibility = memoModel.IsVisible ? Visibility.Visible : Visibility.Collapsed;

            this.initialized = true;

            // Opening the expanded view clears the minimized flag on the model, and Minimize sets
            // it again when the dialog is hidden.
            if (memoModel.IsMinimized)
            {
                memoModel.IsMinimized = false;
            }
        }

        /// <summary>
        /// Property Changed Event
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged = (sender, args) =>
        {
        };

        /// <summary>
        /// Gets Memo Model
        /// </summary>
        public MemoModel RelatedModel
        {
            get
            {
                return this.memoModel;
            }
        }

        /// <summary>
        /// Gets or sets Top
        /// </summary>
        public double Top
        {
            get
            {
                return this.top;
            }

            set
            {
                this.top = value;
                this.NotifyPropertyChanged("Top");
                // The pattern for each property is to store the value, notify, and then, once
                // initialized, copy it into the model.
                if (this.initialized)
                {
                    this.memoModel.Y = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets Left
        /// </summary>
        public double Left
        {
            get
            {
                return this.left;
            }

            set
            {
                this.left = value;
                this.NotifyPropertyChanged("Left");
                if (this.initialized)
                {
                    // The model stores the icon position rather than the dialog's left edge, so X
                    // is recomputed from the new Left and the current Width.
                    this.memoModel.X = this.CalculateMemoModelX();
                }
            }
        }

        /// <summary>
        /// Gets or sets Width
        /// </summary>
        public double Width
        {
            get
            {
                return this.width;
            }

            set
            {
                this.width = value;
                this.NotifyPropertyChanged("Width");
                if (this.initialized)
                {
                    this.memoModel.Width = value;
                    // Width is written first because CalculateMemoModelX reads Width, and the new
                    // X must reflect the new width while Left stays where it is.
                    this.memoModel.X = this.CalculateMemoModelX();
                }
            }
        }

        /// <summary>
        /// Gets or sets Height
        /// </summary>
        public double Height
        {
            get
            {
                return this.height;
            }

            set
            {
                this.height = value;
                this.NotifyPropertyChanged("Height");
                if (this.initialized)
                {
                    this.memoModel.Height = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets Text
        /// </summary>
        public string Text
        {
            get
            {
                return this.text;
            }

            set
            {
                this.text = value;
                this.NotifyPropertyChanged("Text");
                if (this.initialized)
                {
                    this.memoModel.Text = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets Foreground
        /// </summary>
        public Color Foreground
        {
            get
            {
                return this.foreground;
            }

            set
            {
                this.foreground = value;
                this.NotifyPropertyChanged("Foreground");
                if (this.initialized)
                {
                    this.memoModel.ForegroundA = value.A;
                    this.memoModel.ForegroundR = value.R;
                    this.memoModel.ForegroundG = value.G;
                    this.memoModel.ForegroundB = value.B;
                }
            }
        }

        /// <summary>
        /// Gets or sets Background
        /// </summary>
        public Color Background
        {
            get
            {
                return this.background;
            }

            set
            {
                this.background = value;
                this.NotifyPropertyChanged("Background");
                if (this.initialized)
                {
                    this.memoModel.BackgroundA = value.A;
                    this.memoModel.BackgroundR = value.R;
                    this.memoModel.BackgroundG = value.G;
                    this.memoModel.BackgroundB = value.B;
                }
            }
        }

        /// <summary>
        /// Gets or sets Visibility
        /// </summary>
        public Visibility Visibility
        {
            get
            {
                return this.visibility;
            }

            set
            {
                // Unlike the other setters, this one never writes to the model; visibility flows
                // only from the model's visible field into this property.
                this.visibility = value;
                this.NotifyPropertyChanged("Visibility");
            }
        }
        
        /// <summary>
        /// When expanded memo closed
        /// </summary>
        public void Minimize()
        {
            this.memoModel.IsMinimized = true;
        }

        private double CalculateMemoModelX()
        {
            // Converts the dialog's Left into the model's X. For example, Left 16, Width 200 and
            // icon width 32 give 16 + 100 - 16 = 100.
            return this.Left + (this.Width / 2) - (this.iconWidth / 2);
        }

        /// <summary>
        /// Calculate Expanded Memo Left
        /// </summary>
        /// <param name="memoModel">Memo Model</param>
        /// <param name="iconWidth">Memo icon width</param>
        /// <returns>Related to memo icon left</returns>
        public static double CalculateLeft(MemoModel memoModel, double iconWidth)
        {
            // Converts the model's X into the dialog's Left so that the dialog is centred on the
            // icon. For example, X 100, Width 200 and icon width 32 give 100 - 100 + 16 = 16, and
            // CalculateMemoModelX turns 16 back into 100.
            return memoModel.X - (memoModel.Width / 2) + (iconWidth / 2);
        }

        private void NotifyPropertyChanged(string propertyName)
        {
            // The event starts out with an empty handler, so it can be raised here without a null
            // check.
            this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
