// Stand-in for Android's views and widgets as Xamarin binds them (Android.Views, Android.Widget,
// Android.Graphics): the members the app calls, and the layout inflater that reads the app's
// Resources/layout/*.axml.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Android.Content;
using Android.Emulatore;
using Android.Graphics;
using Android.OS;
using Android.Widget;

namespace Android.Graphics
{
	public struct Color
	{
		public byte A, R, G, B;

		public static Color Transparent { get { return new Color(); } }

		public static Color Rgb(int red, int green, int blue)
		{
			return new Color { A = 255, R = (byte)red, G = (byte)green, B = (byte)blue };
		}

		public override string ToString() { return string.Format("#{0:X2}{1:X2}{2:X2}", R, G, B); }
	}
}

namespace Android.Views
{
	public enum ViewStates { Visible = 0, Invisible = 4, Gone = 8 }

	[Flags]
	public enum SoftInput { StateHidden = 2, StateAlwaysHidden = 3 }

	public class Window : Java.Lang.Object
	{
		/// <summary>
		/// Empty here, so the mode is dropped, whereas Android applies it to the window's soft
		/// keyboard.
		/// </summary>
		public void SetSoftInputMode(SoftInput mode) { }
	}

	public class View : Java.Lang.Object
	{
		public View(Context context) { Context = context; Id = -1; Enabled = true; }

		public Context Context { get; }
		public int Id { get; set; }
		public ViewStates Visibility { get; set; }
		public bool Enabled { get; set; }
		public ViewGroup Parent { get; internal set; }
		/// <summary>
		/// Always null in this stub; Android gives a token once the view is attached to a window.
		/// </summary>
		public IBinder WindowToken { get { return null; } }

		/// <summary>The colour given by SetBackgroundColor, if any; a transparent one is none.</summary>
		public Color? Sfondo { get; private set; }

		public Java.Lang.Object Tag { get; set; }

		public event EventHandler Click;

		public void SetBackgroundColor(Color color) { Sfondo = color.A == 0 ? (Color?)null : color; }

		/// <summary>A touch: it reaches the handlers of an enabled view only.</summary>
		public virtual bool PerformClick()
		{
			// Android's performClick calls the listener even on a disabled view and returns false
			// when no listener is set; this stub refuses a disabled view and returns true even
			// with no Click handler.
			if (!Enabled)
				return false;
			Click?.Invoke(this, EventArgs.Empty);
			return true;
		}

		public T FindViewById<T>(int id) where T : View { return (T)Trova(id); }

		internal virtual View Trova(int id) { return id != -1 && Id == id ? this : null; }
	}

	public class ViewGroup : View
	{
		readonly List<View> figli = new List<View>();

		public ViewGroup(Context context) : base(context) { }

		public int ChildCount { get { return figli.Count; } }

		public View GetChildAt(int index) { return figli[index]; }

		public virtual void AddView(View child)
		{
			child.Parent = this;
			figli.Add(child);
		}

		public void RemoveAllViews()
		{
			foreach (View figlio in figli)
				figlio.Parent = null;
			figli.Clear();
		}

		internal override View Trova(int id)
		{
			return base.Trova(id) ?? figli.Select(f => f.Trova(id)).FirstOrDefault(v => v != null);
		}
	}

	public class LayoutInflater : Java.Lang.Object
	{
		readonly Context contesto;

		internal LayoutInflater(Context context) { contesto = context; }

		/// <summary>
		/// Reads Resources/layout/NAME.axml, NAME being the app's Resource.Layout constant with this
		/// value. Elements name the widget classes; any other element is a plain container.
		/// </summary>
		public View Inflate(int resource, ViewGroup root)
		{
			string nome = Telefono.Corrente.NomeRisorsa("Layout", resource);
			if (nome == null)
				throw new ArgumentException("Layout resource ID #0x" + resource.ToString("x"));
			XElement radice = XElement.Load(System.IO.Path.Combine(Telefono.Corrente.CartellaRisorse, "layout", nome + ".axml"));
			View vista = Crea(radice);
			root?.AddView(vista);
			return vista;
		}

		static readonly XNamespace android = "http://schemas.android.com/apk/res/android";

		View Crea(XElement elemento)
		{
			string nome = elemento.Name.LocalName;
			// An element naming no class here becomes a plain ViewGroup, whereas Android's
			// inflater throws for a class it cannot find.
			Type tipo = typeof(View).Assembly.GetType("Android.Widget." + nome) ?? typeof(View).Assembly.GetType("Android.Views." + nome)
				?? typeof(ViewGroup);
			View vista = (View)Activator.CreateInstance(tipo, contesto);

			string id = (string)elemento.Attribute(android + "id");
			if (id != null)
			{
				string nomeId = id.Substring(id.IndexOf('/') + 1);
				vista.Id = Telefono.Corrente.ValoreRisorsa("Id", nomeId)
					?? throw new InvalidOperationException("No Resource.Id." + nomeId + " for layout " + nome);
			}
			string testo = (string)elemento.Attribute(android + "text");
			if (testo != null && vista is TextView)
				((TextView)vista).Text = testo.StartsWith("@string/") ? Telefono.Corrente.Stringa(testo.Substring(8)) : testo;
			string visibilita = (string)elemento.Attribute(android + "visibility");
			if (visibilita != null)
				vista.Visibility = (ViewStates)Enum.Parse(typeof(ViewStates), visibilita, true);
			if ((string)elemento.Attribute(android + "checked") == "true")
				((CompoundButton)vista).Checked = true;
			if ((string)elemento.Attribute(android + "inputType") == "number")
				((EditText)vista).SoloCifre = true;

			foreach (XElement figlio in elemento.Elements())
				((ViewGroup)vista).AddView(Crea(figlio));
			return vista;
		}
	}
}

namespace Android.Views.InputMethods
{
	public class InputMethodManager : Java.Lang.Object
	{
		/// <summary>
		/// Hides nothing and always returns false, while Android hides the soft keyboard of the
		/// window with that token.
		/// </summary>
		public bool HideSoftInputFromWindow(IBinder windowToken, int flags) { return false; }
	}
}

namespace Android.Widget
{
	using Android.Views;

	public class TextView : View
	{
		string testo = "";

		public TextView(Context context) : base(context) { }

		/// <summary>Never null: setting null gives "".</summary>
		public virtual string Text
		{
			get { return testo; }
			set { testo = value ?? ""; }
		}

		/// <summary>
		/// Ignores both arguments; Android applies the style's text attributes.
		/// </summary>
		public void SetTextAppearance(Context context, int resId) { }
	}

	public class EditText : TextView
	{
		public EditText(Context context) : base(context) { }

		/// <summary>android:inputType="number": the field takes digits only.</summary>
		internal bool SoloCifre;

		public override string Text
		{
			get { return base.Text; }
			set { base.Text = SoloCifre && value != null ? new string(value.Where(char.IsDigit).ToArray()) : value; }
		}
	}

	public class Button : TextView
	{
		public Button(Context context) : base(context) { }
	}

	public class CompoundButton : Button
	{
		bool selezionato;

		public CompoundButton(Context context) : base(context) { }

		/// <summary>Checking a radio button unchecks the others of its group.</summary>
		public bool Checked
		{
			get { return selezionato; }
			set
			{
				selezionato = value;
				if (value && this is RadioButton && Parent is RadioGroup)
				{
					for (int i = 0; i < Parent.ChildCount; i++)
					{
						RadioButton altro = Parent.GetChildAt(i) as RadioButton;
						if (altro != null && altro != this)
							altro.selezionato = false;
					}
				}
			}
		}

		/// <summary>A tap toggles a checkbox and checks a radio button.</summary>
		public override bool PerformClick()
		{
			if (!Enabled)
				return false;
			Checked = this is RadioButton || !Checked;
			return base.PerformClick();
		}
	}

	public class CheckBox : CompoundButton
	{
		public CheckBox(Context context) : base(context) { }
	}

	public class RadioButton : CompoundButton
	{
		public RadioButton(Context context) : base(context) { }
	}

	public class RadioGroup : ViewGroup
	{
		public RadioGroup(Context context) : base(context) { }

		/// <summary>A child added without an id gets a fresh one, as Android gives it.</summary>
		public override void AddView(View child)
		{
			if (child.Id == -1)
				child.Id = Telefono.Corrente.NuovoId();
			base.AddView(child);
			if (child is RadioButton && ((RadioButton)child).Checked)
				((RadioButton)child).Checked = true;
		}

		public int CheckedRadioButtonId
		{
			get
			{
				for (int i = 0; i < ChildCount; i++)
				{
					RadioButton radio = GetChildAt(i) as RadioButton;
					if (radio != null && radio.Checked)
						return radio.Id;
				}
				return -1;
			}
		}
	}

	public class ImageView : View
	{
		public ImageView(Context context) : base(context) { }

		/// <summary>The drawable given by SetImageResource, 0 for none.</summary>
		public int Immagine { get; private set; }

		public void SetImageResource(int resId) { Immagine = resId; }
	}

	public class TableRow : ViewGroup
	{
		public TableRow(Context context) : base(context) { }
	}

	public abstract class BaseExpandableListAdapter : Java.Lang.Object
	{
		public abstract int GroupCount { get; }
		public abstract bool HasStableIds { get; }
		public abstract int GetChildrenCount(int groupPosition);
		public abstract Java.Lang.Object GetGroup(int groupPosition);
		public abstract long GetGroupId(int groupPosition);
		public abstract Java.Lang.Object GetChild(int groupPosition, int childPosition);
		public abstract long GetChildId(int groupPosition, int childPosition);
		public abstract View GetGroupView(int groupPosition, bool isExpanded, View convertView, ViewGroup parent);
		public abstract View GetChildView(int groupPosition, int childPosition, bool isLastChild, View convertView, ViewGroup parent);
		public abstract bool IsChildSelectable(int groupPosition, int childPosition);
	}

	/// <summary>
	/// Draws every group, and the children of expanded groups, through its adapter; its rows are
	/// its children, each listed in Righe with its group and child position (-1 for a group).
	/// </summary>
	public class ExpandableListView : ViewGroup
	{
		BaseExpandableListAdapter adattatore;
		readonly HashSet<int> aperti = new HashSet<int>();

		public ExpandableListView(Context context) : base(context) { }

		public List<Tuple<int, int, View>> Righe { get; } = new List<Tuple<int, int, View>>();

		public event EventHandler<ChildClickEventArgs> ChildClick;

		public void SetAdapter(BaseExpandableListAdapter adapter)
		{
			adattatore = adapter;
			aperti.Clear();
			Disegna();
		}

		public bool ExpandGroup(int groupPos)
		{
			bool nuovo = aperti.Add(groupPos);
			Disegna();
			return nuovo;
		}

		public bool IsGroupExpanded(int groupPosition) { return aperti.Contains(groupPosition); }

		/// <summary>A touch on a child row of an open group; a child that is not selectable takes none.</summary>
		public bool ToccaFiglio(int groupPos, int childPos)
		{
			if (!aperti.Contains(groupPos) || childPos >= adattatore.GetChildrenCount(groupPos)
				|| !adattatore.IsChildSelectable(groupPos, childPos))
				return false;
			ChildClick?.Invoke(this, new ChildClickEventArgs(groupPos, childPos));
			return true;
		}

		void Disegna()
		{
			RemoveAllViews();
			Righe.Clear();
			if (adattatore == null)
				return;
			for (int g = 0; g < adattatore.GroupCount; g++)
			{
				// Every group and child view is built with a null convertView, so the adapter
				// never gets a view back to reuse as it can on Android.
				Riga(g, -1, adattatore.GetGroupView(g, aperti.Contains(g), null, this));
				if (!aperti.Contains(g))
					continue;
				int figli = adattatore.GetChildrenCount(g);
				for (int c = 0; c < figli; c++)
					Riga(g, c, adattatore.GetChildView(g, c, c == figli - 1, null, this));
			}
		}

		void Riga(int g, int c, View vista)
		{
			AddView(vista);
			Righe.Add(Tuple.Create(g, c, vista));
		}

		public class ChildClickEventArgs : EventArgs
		{
			internal ChildClickEventArgs(int groupPosition, int childPosition)
			{
				GroupPosition = groupPosition;
				ChildPosition = childPosition;
			}

			public int GroupPosition { get; }
			public int ChildPosition { get; }
			public bool Handled { get; set; }
		}
	}

	public enum ToastLength { Short = 0, Long = 1 }

	public class Toast : Java.Lang.Object
	{
		string testo;

		/// <summary>
		/// The context and the duration are ignored; Android keeps the duration for how long the
		/// toast shows.
		/// </summary>
		public static Toast MakeText(Context context, string text, ToastLength duration)
		{
			return new Toast { testo = text };
		}

		public void Show() { Telefono.Corrente.MostraToast(testo); }
	}
}
