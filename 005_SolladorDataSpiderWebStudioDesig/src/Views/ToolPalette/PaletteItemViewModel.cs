using System;
using System.Collections;
using System.ComponentModel;
using System.Collections.Generic;
using System.Windows.Input;
using Sollador.DataSpider.WebStudio.Views.Controls.Menu;

namespace Sollador.DataSpider.WebStudio.Designer.Views.ToolPalette
{
    /// <summary>
    /// PaletteItem ViewModel.
    /// </summary>
    public class PaletteItemViewModel : IPaletteItemViewModel, INotifyPropertyChanged
    {
        /// <summary>
        /// commandItems field.
        /// </summary>
        private readonly List<IMenuItemViewModel> commandItems = new List<IMenuItemViewModel>();

        /// <summary>
        /// expanded field.
        /// </summary>
        private bool expanded = false;

        /// <summary>
        /// label field.
        /// </summary>
        private string label;

        /// <summary>
        /// editing field.
        /// </summary>
        private bool editing = false;

        /// <summary>
        /// pspNotSupported field.
        /// </summary>
        private bool pspNotSupported = false;

        /// <summary>
        /// Initializes a new instance of the PaletteItemViewModel class.
        /// </summary>
        public PaletteItemViewModel()
        {
        }

        /// <summary>
        /// PropertyChanged event.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged = (sender, e) => { };

        /// <summary>
        /// 대표적인 라벨
        /// </summary>
        public virtual string Label
        {
            get
            {
                return this.label;
            }

            set
            {
                // Unchanged values raise nothing. A change also notifies ToolTip, which is derived
                // from Label by default.
                if (this.label != value)
                {
                    this.label = value;
                    this.NotifyPropertyChanged("Label");
                    this.NotifyPropertyChanged("ToolTip");
                }
            }
        }

        /// <summary>
        /// 툴팁
        /// </summary>
        public virtual string ToolTip
        {
            get
            {
                // Subclasses that override this still get a ToolTip notification whenever Label
                // changes.
                return this.Label;
            }
        }

        /// <summary>
        /// 이 아이템을 표현하는 이미지
        /// </summary>
        public virtual Uri ImageUri
        {
            get
            {
                // There is no image by default; subclasses supply one.
                return null;
            }
        }

        /// <summary>
        /// 이름 변경 가능 여부
        /// </summary>
        public virtual bool IsEditable
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// 현재 이름 편집중 여부
        /// </summary>
        public virtual bool IsEditing
        {
            // Changed only by StartEditing and StopEditing. Neither of them consults IsEditable.
            get
            {
                return this.editing;
            }
        }

        /// <summary>
        /// 드래그 가능 여부
        /// </summary>
        public virtual bool IsDraggable
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// 펼쳐진 상태 여부
        /// </summary>
        public virtual bool IsExpanded
        {
            get
            {
                return this.expanded;
            }

            set
            {
                // Returning early avoids a notification when the value is unchanged.
                if (this.expanded == value)
                {
                    return;
                }

                this.expanded = value;
                this.NotifyPropertyChanged("IsExpanded");
            }
        }

        /// <summary>
        /// Psp Not supports.
        /// </summary>
        public bool IsPspNotSupported
        {
            get
            {
                return this.pspNotSupported;
            }

            set
            {
                if (this.pspNotSupported != value)
                {
                    this.pspNotSupported = value;
                    this.NotifyPropertyChanged("IsPspNotSupported");
                }
            }
        }

        /// <summary>
        /// 기본 더블 클릭 동작
        /// </summary>
        public virtual Action DoubleClickAction
        {
            get
            {
                // Returns a new do-nothing delegate, so double-clicking does nothing unless a
                // subclass overrides this.
                return () => { };
            }
        }

        /// <summary>
        /// 가능한 커맨드들
        /// </summary>
        public IEnumerable CommandItems
        {
            get
            {
                // Exposes the internal list directly. It raises no collection change notification
                // when items are added.
                return this.commandItems;
            }
        }

        /// <summary>
        /// 편집 시작 지점.
        /// </summary>
        public void StartEditing()
        {
            // Notifies even if editing was already on, and does not check IsEditable.
            this.editing = true;
            this.NotifyPropertyChanged("IsEditing");
        }

        /// <summary>
        /// 편집 끝 지점.
        /// </summary>
        public void StopEditing()
        {
            this.editing = false;
            this.NotifyPropertyChanged("IsEditing");
        }

        /// <summary>
        /// 메뉴 항목 추가.
        /// </summary>
        /// <param name="label">라벨.</param>
        /// <param name="action">액션.</param>
        public void AddCommandItem(string label, Action action)
        {
            // The menu command ignores its parameter. A null action fails only when the item is
            // invoked.
            this.commandItems.Add(new CommandMenuItemViewModel(label, (param) => action(), null));
        }

        /// <summary>
        /// 메뉴 항목 추가.
        /// </summary>
        /// <param name="label">라벨.</param>
        /// <param name="command">커맨드.</param>
        public void AddCommandItem(string label, ICommand command)
        {
            this.commandItems.Add(new CommandMenuItemViewModel(label, command, null));
        }

        /// <summary>
        /// 메뉴 아이템 추가
        /// </summary>
        /// <param name="menuItem">메뉴 아이템</param>
        public void AddCommandItem(IMenuItemViewModel menuItem)
        {
            this.commandItems.Add(menuItem);
        }

        /// <summary>
        /// 상태 변경을 델리게이션 한다.
        /// </summary>
        /// <param name="propertyName">변하는 프로퍼티 항목 이름</param>
        protected void NotifyPropertyChanged(string propertyName)
        {
            // PropertyChanged starts with an empty handler that outside code cannot remove, so it
            // is never null here.
            this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
