// Stand-in for the AndHUD overlay library (namespace AndroidHUD), made for Android only and not
// served here: the progress overlay and the toast the activities show, drawn by the stand-in device;
// Back cancels the toast and runs its cancel callback.
using System;
using Android.Content;
using Android.Emulatore;

namespace AndroidHUD
{
	public enum MaskType { None = 1, Clear, Black }

	public class AndHUD
	{
		public static AndHUD Shared { get; } = new AndHUD();

		Action annulla;
		bool toast;

		public void Show(Context context, string status = null, int progress = -1, MaskType maskType = MaskType.Black)
		{
			Mostra(("AndHUD: progress " + status).Trim(), null, false);
		}

		public void ShowToast(Context context, string status, MaskType maskType = MaskType.Black, TimeSpan? timeout = null,
			bool centered = true, Action clickCallback = null, Action cancelCallback = null)
		{
			Mostra("AndHUD toast: " + status, cancelCallback, true);
		}

		public void Dismiss(Context context = null)
		{
			annulla = null;
			toast = false;
			Telefono.Corrente.Sovrapposizione = null;
		}

		void Mostra(string testo, Action cancelCallback, bool comeToast)
		{
			toast = comeToast;
			Telefono telefono = Telefono.Corrente;
			annulla = cancelCallback;
			telefono.Sovrapposizione = testo;
			telefono.Evento(testo);
			telefono.AnnullaSovrapposizione = Annulla;
		}

		/// <summary>Back on a toast: the toast goes and its cancel callback runs.</summary>
		bool Annulla()
		{
			if (!toast)
				return false;
			Action callback = annulla;
			Dismiss();
			callback?.Invoke();
			return true;
		}
	}

	/// <summary>The library's resource ids, which the app's Resource.UpdateIdValues hands over.</summary>
	public class Resource
	{
		public class Attribute
		{
			public static int ahBarColor, ahBarLength, ahBarWidth, ahCircleColor, ahDelayMillis, ahRadius, ahRimColor,
				ahRimWidth, ahSpinSpeed, ahText, ahTextColor, ahTextSize;
		}

		public class Drawable
		{
			public static int ic_errorstatus, ic_successstatus, roundedbg, roundedbgdark;
		}

		public class Id
		{
			public static int loadingImage, loadingProgressBar, loadingProgressWheel, textViewStatus;
		}

		public class Layout
		{
			public static int loading, loadingimage, loadingprogress;
		}

		public class String
		{
			public static int library_name;
		}

		public class Styleable
		{
			public static int[] ProgressWheel;
			public static int ProgressWheel_ahBarColor, ProgressWheel_ahBarLength, ProgressWheel_ahBarWidth, ProgressWheel_ahCircleColor,
				ProgressWheel_ahDelayMillis, ProgressWheel_ahRadius, ProgressWheel_ahRimColor, ProgressWheel_ahRimWidth,
				ProgressWheel_ahSpinSpeed, ProgressWheel_ahText, ProgressWheel_ahTextColor, ProgressWheel_ahTextSize;
		}
	}
}
