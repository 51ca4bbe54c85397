/*
 * Extends the Xamarin.Forms ToolbarItem with a constructor that sets text, icon, order and
 * priority and wires a required callback to Clicked. It keeps that callback and the starting text
 * for later reading. Order and Priority are redeclared as bindable properties of this class, and
 * Order also writes through to the base property.
 */
using System;
using Xamarin.Forms;

namespace Chinese
{
	public class ToolbarItem : Xamarin.Forms.ToolbarItem
	{
		public ToolbarItem()
		{
		}
		
		public ToolbarItem(string name, string icon, Action activated, ToolbarItemOrder order = ToolbarItemOrder.Default, int priority = 0)
		{
			// A null callback throws before any other property is set, so every item built this
			// way has a non-null Action.
			Action = activated ?? throw new ArgumentNullException(nameof(activated));
			this.Text = name;
			this.IconImageSource = icon;
			this.Clicked += (s, e) =>
			{ activated?.Invoke(); };
			this.Order = order;
			this.Priority = priority;
			Action = activated;
			// Holds the text given at construction, and later changes to Text leave it unchanged.
			// The parameterless constructor leaves it null.
			OriginalText = Text;
		}

		public Action Action { get; private set; }

		public string OriginalText { get; private set; }
		
		static readonly BindableProperty OrderProperty =
			BindableProperty.Create(nameof(Order), typeof(ToolbarItemOrder), typeof(ToolbarItem),
									ToolbarItemOrder.Default, BindingMode.OneWay,
									validateValue: (bo, o) =>
									{
										// Any other enum value fails validation, so SetValue
										// throws an ArgumentException instead of storing it.
										var val = (ToolbarItemOrder)o;
										return val == ToolbarItemOrder.Default || val == ToolbarItemOrder.Primary ||
											   val == ToolbarItemOrder.Secondary;
									});

		[Obsolete("Name is obsolete as of version 1.3.0. Please use Text instead.")]
		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
		public string Name
		{
			get { return Text; }
			set { Text = value; }
		}

		public ToolbarItemOrder Order
		{
			get { return (ToolbarItemOrder)GetValue(OrderProperty); }
			// The value is also copied to base.Order so the base item sees it, but a binding that
			// sets OrderProperty directly skips this copy.
			set { SetValue(OrderProperty, value); base.Order = value; }
		}

		static readonly BindableProperty PriorityProperty =
			BindableProperty.Create(nameof(Priority), typeof(int), typeof(ToolbarItem), 0, BindingMode.OneWay);

		public int Priority
		{
			get { return (int)GetValue(PriorityProperty); }
			// Unlike Order, this value is not copied to the base Priority.
			set { SetValue(PriorityProperty, value); }
		}


		[Obsolete("Activated is obsolete as of version 1.3.0. Please use Clicked instead.")]
		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
		public new event EventHandler Activated
		{
			// Handlers go onto Clicked, so they fire along with the constructor's callback.
			add { Clicked += value; }
			remove { Clicked -= value; }
		}
    }
}
