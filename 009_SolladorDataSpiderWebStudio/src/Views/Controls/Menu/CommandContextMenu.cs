/*
 * Builds Infragistics context menus from item lists attached to a UI element and keeps them in
 * step with those lists. Setting the CommandItems attached property creates or reuses the
 * element's ContextMenuManager and fills its XamContextMenu through AddCommandItem. For an
 * observable list it also subscribes a handler, and stores the matching unsubscribe action in a
 * private attached property so the next change of CommandItems detaches it first. AddCommandItem
 * maps each item type to a control: MenuCommand and CommandMenuItemViewModel become
 * CommandMenuItem, separators become XamMenuSeparator, and containers become MenuItemContainer
 * filled recursively. CommandMenuItem and its view model pass enabled and checked state through
 * events, and Open shows the prepared menu at a point, then restores its placement once it
 * unloads.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using Sollador.DataSpider.Framework.Assertion;
using Sollador.DataSpider.Framework.Util;
using Infragistics.Controls.Menus;
using Infragistics.Controls.Menus.Primitives;
using Keys = System.Windows.Input.Key;
using System.Windows.Input;

namespace Sollador.DataSpider.WebStudio.Views.Controls.Menu
{
	/// <summary>
	/// Holds only attached properties and static helpers; the menu itself lives on the element
	/// through ContextMenuService.
	/// </summary>
	public static class CommandContextMenu
	{
		/// <summary>
		/// 요소의 콘텍스트 메뉴를 담당하는 속성
		/// </summary>
		public static readonly DependencyProperty CommandItemsProperty = DependencyProperty.RegisterAttached("CommandItems", typeof(IEnumerable), typeof(UIElement), new PropertyMetadata((PropertyChangedCallback) ((d, e) => OnCommandItemsChanged((UIElement) d, (IEnumerable) e.NewValue))));

		/// <summary>
		/// Holds the action that unsubscribes the previous observable list from this element. It is
		/// set only when the list implements INotifyCollectionChanged, and it is run and cleared on
		/// the next change of CommandItems.
		/// </summary>
		private static readonly DependencyProperty CommandItemsDetachProperty = DependencyProperty.RegisterAttached("CommandItemsDetach", typeof(Action), typeof(CommandContextMenu), new PropertyMetadata(null));

		/// <summary>
		/// 요소의 콘텍스트 메뉴를 반환한다.
		/// </summary>
		/// <param name="obj">속성에 설정된 요소</param>
		/// <returns>콘텍스트 메뉴</returns>
		public static IEnumerable GetCommandItems(DependencyObject obj)
		{
			return (IEnumerable)obj.GetValue(CommandItemsProperty);
		}

		/// <summary>
		/// Setting a value runs OnCommandItemsChanged through the property metadata, which rebuilds
		/// the menu; setting null removes the element's menu manager.
		/// </summary>
		public static void SetCommandItems(DependencyObject obj, IEnumerable items)
		{
			obj.SetValue(CommandItemsProperty, items);
		}

		/// <summary>
		/// 생성된 콘텍스트 메뉴를 보여준다.
		/// </summary>
		/// <param name="element">콘텍스트 메뉴를 보여줄 요소</param>
		/// <param name="point">콘텍스트 메뉴를 위치시킬 좌표</param>
		/// <param name="closed">콘텍스트 메뉴가 닫혔을 때 실행할 작업</param>
		public static void Open(UIElement element, Point point, Action closed)
		{
			// When the element has no manager, nothing is shown and closed is never called.
			ContextMenuManager contextMenuManager = ContextMenuService.GetManager(element);
			if (contextMenuManager != null)
			{
				// Placement and offsets are set before IsOpen, so the menu opens at point with
				// absolute placement.
				contextMenuManager.ContextMenu.Placement = PlacementMode.AbsolutePoint;
				contextMenuManager.ContextMenu.HorizontalOffset = point.X;
				contextMenuManager.ContextMenu.VerticalOffset = point.Y;
				contextMenuManager.ContextMenu.PlacementTarget = element;
				contextMenuManager.ContextMenu.IsOpen = true;
				// The handler is declared before it is assigned so the lambda can unsubscribe
				// itself. It runs once, on the first Unloaded after opening, restoring relative
				// placement with zero offsets for later openings and then calling closed.
				RoutedEventHandler resetHandler = null;
				resetHandler = ((sender, args) =>
				{
					contextMenuManager.ContextMenu.Placement = PlacementMode.Relative;
					contextMenuManager.ContextMenu.HorizontalOffset = 0;
					contextMenuManager.ContextMenu.VerticalOffset = 0;
					contextMenuManager.ContextMenu.Unloaded -= resetHandler;
					if (closed != null)
					{
						closed();
					}
				});
				contextMenuManager.ContextMenu.Unloaded += resetHandler;
			}
		}

		/// <summary>
		/// Order matters here. The old list's handler is detached first so it cannot edit the menu
		/// being rebuilt. Then the existing menu is cleared, or a new XamContextMenu and manager
		/// are created, and only then are items added.
		/// </summary>
		private static void OnCommandItemsChanged(UIElement element, IEnumerable commands)
		{
			Action detach = (Action) element.GetValue(CommandItemsDetachProperty);
			if (detach != null)
			{
				element.ClearValue(CommandItemsDetachProperty);
				detach();
			}
			ContextMenuManager contextMenuManager = ContextMenuService.GetManager(element);
			if (contextMenuManager != null)
			{
				ClearContextMenu(contextMenuManager.ContextMenu);
			}
			else
			{
				XamContextMenu xamContextMenu = new XamContextMenu();
				contextMenuManager = new ContextMenuManager { ContextMenu = xamContextMenu };
				ContextMenuService.SetManager(element, contextMenuManager);
			}
			// A null list still goes through the create-or-clear step above, then the manager is
			// dropped so the element has no context menu.
			if (commands == null)
			{
				ContextMenuService.SetManager(element, null);
			}
			else
			{
				// Each source item adds exactly one top-level menu entry, so menu indexes match
				// source indexes; the Add and Remove cases below rely on this.
				foreach (object command in commands)
				{
					AddCommandItem(contextMenuManager.ContextMenu, command);
				}
				// Observable sources are followed live; the handler is removed when the item
				// source is replaced.
				if (commands is INotifyCollectionChanged)
				{
					INotifyCollectionChanged collectionChanged = (INotifyCollectionChanged)commands;
					NotifyCollectionChangedEventHandler handler = delegate(object s, NotifyCollectionChangedEventArgs e)
					{
						// Menu edits are passed to ThreadUtil.InvokeInMainThread. The closure
						// captures the manager found or created above and the original list.
						ThreadUtil.InvokeInMainThread(delegate()
						{
							switch (e.Action)
							{
							// Added items are placed at NewStartingIndex; when the source gives
							// no index they are appended at the end.
							case NotifyCollectionChangedAction.Add:
							{
								// Example: with 3 entries and 2 items added at NewStartingIndex 1,
								// the first item is appended at 3 and moved to 1, and insertIndex
								// becomes 2. The second is appended at 4 and moved to 2, keeping
								// source order. When insertIndex equals last, the appended entry
								// is already in place.
								int insertIndex = e.NewStartingIndex;
								foreach (object item in e.NewItems)
								{
									AddCommandItem(contextMenuManager.ContextMenu, item);
									int last = contextMenuManager.ContextMenu.Items.Count - 1;
									if (insertIndex >= 0 && insertIndex < last)
									{
										object added = contextMenuManager.ContextMenu.Items[last];
										contextMenuManager.ContextMenu.Items.RemoveAt(last);
										contextMenuManager.ContextMenu.Items.Insert(insertIndex, added);
									}
									if (insertIndex >= 0)
									{
										insertIndex++;
									}
								}
								break;
							}

							case NotifyCollectionChangedAction.Remove:
							{
								int index = e.OldStartingIndex;
								foreach (object item in e.OldItems)
								{
									// Later items shift down after each removal, so every removed
									// item is taken from the same starting position.
									if (contextMenuManager.ContextMenu.Items[index] is XamMenuItem)
									{
										// Clearing first empties any nested entries and disposes
										// the entry if it implements IDisposable, so a removed
										// CommandMenuItem drops its subscriptions.
										ClearContextMenu((XamMenuItem) contextMenuManager.ContextMenu.Items[index]);
									}
									contextMenuManager.ContextMenu.Items.RemoveAt(index);
								}
								break;
							}
							// Move and Replace rebuild the menu from the source.
							default:
								ClearContextMenu(contextMenuManager.ContextMenu);
								foreach (object item in commands)
								{
									AddCommandItem(contextMenuManager.ContextMenu, item);
								}
								break;
							// Reset only empties the menu; nothing is re-read from the source.
							case NotifyCollectionChangedAction.Reset:
								ClearContextMenu(contextMenuManager.ContextMenu);
								break;
							}
						});
					};
					collectionChanged.CollectionChanged += handler;
					// Storing the detach action on the element lets the next OnCommandItemsChanged
					// unsubscribe exactly this handler from exactly this list.
					element.SetValue(CommandItemsDetachProperty, (Action) delegate { collectionChanged.CollectionChanged -= handler; });
				}
			}
		}

		/// <summary>
		/// Works depth first: every nested XamMenuItem is emptied, and disposed if it implements
		/// IDisposable (as CommandMenuItem does), before the parent's Items are cleared. The
		/// control itself is disposed last if it implements IDisposable, and null is ignored.
		/// </summary>
		private static void ClearContextMenu(XamHeaderedItemsControl contextMenu)
		{
			if (contextMenu != null)
			{
				foreach (object item in contextMenu.Items)
				{
					if (item is XamMenuItem)
					{
						ClearContextMenu((XamMenuItem) item);
					}
				}
				contextMenu.Items.Clear();
				if (contextMenu is IDisposable)
				{
					((IDisposable)contextMenu).Dispose();
				}
			}
		}

		/// <summary>
		/// Appends exactly one control to contextMenu, chosen by the item's runtime type. An item
		/// of any other type, including null, falls through to the last branch and throws
		/// InvalidOperationException.
		/// </summary>
		private static void AddCommandItem(XamHeaderedItemsControl contextMenu, object item)
		{
			if (item is MenuCommand)
			{
				contextMenu.Items.Add(new CommandMenuItem((MenuCommand) item));
			}
			else if (item is CommandMenuItemViewModel)
			{
				CommandMenuItemViewModel viewModel = (CommandMenuItemViewModel) item;
				CommandMenuItem element = new CommandMenuItem(viewModel);
				// Visibility, enabled and checked state are copied once here. Later enabled and
				// checked changes reach the control through the view model's events, but a later
				// IsVisible change has no event to carry it.
				element.Visibility = viewModel.IsVisible ? Visibility.Visible : Visibility.Collapsed;
				// This overwrites the true set by the CommandMenuItem constructor with the view
				// model's value, which comes from CanExecute called with the view model's
				// parameter.
				element.IsEnabled = viewModel.IsEnabled;
				element.IsCheckable = viewModel.IsCheckable;
				element.IsChecked = viewModel.IsChecked;
				contextMenu.Items.Add(element);
			}
			else if (item is MenuSeparatorViewModel)
			{
				XamMenuSeparator separator = new XamMenuSeparator();
				separator.Visibility = ((MenuSeparatorViewModel) item).IsVisible ? Visibility.Visible : Visibility.Collapsed;
				contextMenu.Items.Add(separator);
			}
			else
			{
				if (!(item is MenuItemContainerViewModel))
				{
					throw new InvalidOperationException();
				}
				MenuItemContainerViewModel viewModel = (MenuItemContainerViewModel)item;
				MenuItemContainer element = new MenuItemContainer(viewModel);
				element.Header = viewModel.Label;
				element.Visibility = viewModel.IsVisible ? Visibility.Visible : Visibility.Collapsed;
				element.IsEnabled = viewModel.IsEnabled;
				contextMenu.Items.Add(element);

				// SubMenuItems returns a snapshot array, so sub-items added to the container after
				// this point do not appear in the built menu. Each sub-item goes under the new
				// container through the same type dispatch.
				foreach (IMenuItemViewModel submenuItem in viewModel.SubMenuItems)
				{
					AddCommandItem(element, submenuItem);
				}
			}
		}
	}

	/// <summary>
	/// Describes a command-backed menu entry and relays its command's CanExecuteChanged as
	/// IsEnabledChanged. It stays subscribed to the command until Dispose.
	/// </summary>
	public class CommandMenuItemViewModel : IMenuItemViewModel, IDisposable
	{
		private string label;

		/// <inheritdoc/>
		public event EventHandler<EventArgs<bool>> IsEnabledChanged = delegate { };

		/// <inheritdoc/>
		public event EventHandler<EventArgs<bool>> IsCheckedChanged = delegate { };

		/// <summary>
		/// Wraps the action in a SimpleCommand so both constructors end in the ICommand overload.
		/// </summary>
		public CommandMenuItemViewModel(string label, Action<object> action, object parameter = null)
			: this(label, new SimpleCommand { ExecuteAction = action }, parameter)
		{
		}

		public CommandMenuItemViewModel(string label, ICommand command, object parameter = null)
		{
			Assert.NotNull(label, "Label");
			// The label is part of the assertion message so the failing entry can be identified.
			Assert.NotNull(command, "Command(label=" + label + ")");
			this.label = label;
			this.command = command;
			this.parameter = parameter;
			// This subscription stays in place until Dispose removes it.
			this.command.CanExecuteChanged += OnCommandOnCanExecuteChanged;
		}

		public void Dispose()
		{
			command.CanExecuteChanged -= OnCommandOnCanExecuteChanged;
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// 메뉴 라벨
		/// </summary>
		public string Label
		{
			get { return label; }
			set { label = value; }
		}

		private bool isVisible = true;

		/// <summary>
		/// 메뉴 보여짐 유무
		/// </summary>
		public bool IsVisible
		{
			get { return isVisible; }
			set { isVisible = value; }
		}

		/// <summary>
		/// 활성화 여부
		/// </summary>
		public bool IsEnabled
		{
			get 
			{ 
				// Evaluated on each read instead of stored, so it reflects CanExecute for the
				// current CommandParameter.
				return command.CanExecute(CommandParameter);
			}
		}

		private readonly ICommand command;

		public ICommand Command
		{
			get { return command; }
		}

		private object parameter;

		public bool IsCheckable { get; set; }

		public object CommandParameter
		{
			get { return parameter; }
			set { parameter = value; }
		}

		private bool isChecked;

		public bool IsChecked
		{
			get { return isChecked; }
			set 
			{ 
				isChecked = value;
				// Raised on every set, even when the value is unchanged; a CommandMenuItem built
				// from this model copies it into its own IsChecked.
				IsCheckedChanged(this, new EventArgs<bool>(isChecked));
			}
		}

		private void OnCommandOnCanExecuteChanged(object s, System.EventArgs e)
		{
			// Passes the freshly computed IsEnabled, so listeners get the current value without
			// querying the command again.
			IsEnabledChanged(this, new EventArgs<bool>(IsEnabled));
		}
	}

	/// <summary>
	/// 메뉴의 구분선
	/// </summary>
	public class MenuSeparatorViewModel : IMenuItemViewModel
	{
		/// <summary>
		/// 메뉴 라벨
		/// </summary>
		public string Label
		{
			get { return ""; }
		}

		private bool isVisible = true;

		/// <summary>
		/// 메뉴 보여짐 유무
		/// </summary>
		public bool IsVisible
		{
			get { return isVisible; }
			set { isVisible = value; }
		}
	}

	/// <summary>
	/// 메뉴아이템 Container(서브메뉴를 담을 수 있는 메뉴아이템)
	/// </summary>
	public class MenuItemContainerViewModel : IMenuItemViewModel
	{
		private string label;

		/// <inheritdoc/>
		public event EventHandler<EventArgs<bool>> IsEnabledChanged = delegate { };

		/// <summary>
		/// Changed only through AddSubMenuItem and RemoveSubMenuItem, and read only as a copy
		/// through SubMenuItems.
		/// </summary>
		private List<IMenuItemViewModel> subMenuItems = new List<IMenuItemViewModel>();
		private bool isVisible = true;

		private bool isEnabled = true;

		public MenuItemContainerViewModel(string label)
		{
			this.label = label;
		}

		public string Label
		{
			get { return label; }
		}

		public bool IsVisible
		{
			get { return isVisible; }
			set { isVisible = value; }
		}

		public bool IsEnabled
		{
			get { return isEnabled; }
			set
			{
				isEnabled = value;
				// Raised on every set, including when the value does not change.
				IsEnabledChanged(this, new EventArgs<bool>(isEnabled));
			}
		}
		
		public IMenuItemViewModel[] SubMenuItems
		{
			get { return subMenuItems.ToArray(); }
		}

		public void AddSubMenuItem(IMenuItemViewModel menuItem)
		{
			subMenuItems.Add(menuItem);
		}

		public void RemoveSubMenuItem(IMenuItemViewModel menuItem)
		{
			// Removes only the first matching entry; an absent item leaves the list unchanged.
			subMenuItems.Remove(menuItem);
		}
	}

	/// <summary>
	/// A XamMenuItem that runs an ICommand on Click and keeps IsEnabled in step with the command.
	/// When built from a view model, it also follows that model's enabled and checked events.
	/// </summary>
	public class CommandMenuItem : XamMenuItem, IDisposable
	{
		private CommandMenuItemViewModel context;

		/// <summary>
		/// Changing Command moves the CanExecuteChanged subscription from the old command to the
		/// new one and re-evaluates IsEnabled. Setting Command to null, as Dispose does, therefore
		/// also releases the old command's handler. A MenuCommand additionally supplies the header
		/// from its Label.
		/// </summary>
		public static readonly DependencyProperty CommandProperty = DependencyProperty.Register("Command", typeof(ICommand), typeof(CommandMenuItem), new PropertyMetadata((PropertyChangedCallback) ((d, e) =>
		{
			CommandMenuItem menuItem = (CommandMenuItem) d;
			if (e.OldValue != null)
			{
				((ICommand) e.OldValue).CanExecuteChanged -= menuItem.ExecuteChanged;
			}
			if (e.NewValue != null)
			{
				menuItem.IsEnabled = ((ICommand) e.NewValue).CanExecute(menuItem.CommandParameter);
				((ICommand) e.NewValue).CanExecuteChanged += menuItem.ExecuteChanged;
				if (e.NewValue is MenuCommand)
				{
					menuItem.Header = ((MenuCommand) e.NewValue).Label;
				}
			}
		})));

		/// <summary>
		/// Command를 해당 프로퍼티에 담아두고 실행할 때의 매게변수 똑같이 사용
		/// </summary>
		public static readonly DependencyProperty CommandParameterProperty = DependencyProperty.Register("CommandParameter", typeof(object), typeof(CommandMenuItem), new PropertyMetadata((PropertyChangedCallback) ((d, e) => { })));

		/// <summary>
		/// MenuItem을 생성한다.
		/// </summary>
		public CommandMenuItem()
		{
			Click += OnClick;
		}

		/// <summary>
		/// 커멘드를 이용해서 MenuItem을 생성한다.
		/// </summary>
		/// <param name="command">메뉴 아이템에 설정할 Command</param>
		public CommandMenuItem(ICommand command)
		{
			Command = command;
			Click += OnClick;
		}

		/// <summary>
		/// 커맨드를 이용해서 MenuItem을 생성한다.
		/// </summary>
		/// <param name="menuCommand">메뉴 아이템에 설정할 메뉴커맨드</param>
		public CommandMenuItem(MenuCommand menuCommand)
		{
			// The Command callback has already set Header and IsEnabled; they are set again here
			// from the MenuCommand itself.
			Command = menuCommand;
			Header = menuCommand.Label;
			IsEnabled = menuCommand.IsEnabled;
			Click += OnClick;
		}


		public CommandMenuItem(CommandMenuItemViewModel context)
		{
			Command = context.Command;
			CommandParameter = context.CommandParameter;
			Header = context.Label;
			// IsEnabled starts as true here. AddCommandItem overwrites it right after
			// construction, and later changes arrive through IsEnabledChanged.
			IsEnabled = true;
			Click += OnClick;
			this.context = context;
			this.context.IsEnabledChanged += OnEnabledChanged;
			this.context.IsCheckedChanged += OnCheckedChanged;
		}

		/// <summary>
		/// Undoes every subscription made by the constructors: the view model events, Click, and,
		/// through the Command property callback, the command's CanExecuteChanged. ClearContextMenu
		/// calls this when entries are cleared or removed.
		/// </summary>
		public void Dispose()
		{
			if (context != null)
			{
				context.IsEnabledChanged -= OnEnabledChanged;
				context.IsCheckedChanged -= OnCheckedChanged;
				context = null;
			}

			Click -= OnClick;
			Command = null;
			CommandParameter = null;

			GC.SuppressFinalize(this);
		}

		private void OnClick(object sender, EventArgs e)
		{
			// CanExecute is checked again at click time, so a command that became unavailable
			// without raising CanExecuteChanged is not executed.
			if (Command != null && Command.CanExecute(CommandParameter))
			{
				Command.Execute(CommandParameter);
			}
		}

		private void OnEnabledChanged(object s, EventArgs<bool> e)
		{
			IsEnabled = e.Arg;
		}

		private void OnCheckedChanged(object s, EventArgs<bool> e)
		{
			IsChecked = e.Arg;
		}

		private void ExecuteChanged(object sender, EventArgs args)
		{
			// Reacts to the command itself, passing this control's CommandParameter to CanExecute.
			IsEnabled = Command.CanExecute(CommandParameter);
		}

		/// <summary>
		/// 메뉴 아이템을 실행하기 위해 사용할 커맨드 정의
		/// </summary>
		public ICommand Command
		{
			get { return (ICommand)GetValue(CommandProperty); }
			set { SetValue(CommandProperty, value); }
		}

		/// <summary>
		/// 커멘드를 실행할 때 실행해야하는 parameter
		/// </summary>
		public object CommandParameter
		{
			get { return GetValue(CommandParameterProperty); }
			set { SetValue(CommandParameterProperty, value); }
		}
	}

	/// <summary>
	/// 실행 이벤트 아규먼트
	/// </summary>
	public class ExecutedEventArgs : EventArgs
	{
		private readonly object parameter;

		/// <summary>
		/// Holds the parameter unchanged; it is read-only after construction.
		/// </summary>
		public ExecutedEventArgs(object parameter)
		{
			this.parameter = parameter;
		}

		public object Parameter
		{
			get { return parameter; }
		}
	}
}
