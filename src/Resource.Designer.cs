#pragma warning disable 1591

namespace AppContainer {
	
	
	/// <summary>
	///  Classe wrapper per Resource
	/// </summary>
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Android.Build.Tasks", "1.0.0.0")]
	public class Resource {
		static Resource() {
			global::Android.Runtime.ResourceIdManager.UpdateIdValues();
		}
		
		public static void UpdateIdValues() {
			global::AndroidHUD.Resource.Attribute.ahBarColor = global::AppContainer.Resource.Attribute.ahBarColor;
			global::AndroidHUD.Resource.Attribute.ahBarLength = global::AppContainer.Resource.Attribute.ahBarLength;
			global::AndroidHUD.Resource.Attribute.ahBarWidth = global::AppContainer.Resource.Attribute.ahBarWidth;
			global::AndroidHUD.Resource.Attribute.ahCircleColor = global::AppContainer.Resource.Attribute.ahCircleColor;
			global::AndroidHUD.Resource.Attribute.ahDelayMillis = global::AppContainer.Resource.Attribute.ahDelayMillis;
			global::AndroidHUD.Resource.Attribute.ahRadius = global::AppContainer.Resource.Attribute.ahRadius;
			global::AndroidHUD.Resource.Attribute.ahRimColor = global::AppContainer.Resource.Attribute.ahRimColor;
			global::AndroidHUD.Resource.Attribute.ahRimWidth = global::AppContainer.Resource.Attribute.ahRimWidth;
			global::AndroidHUD.Resource.Attribute.ahSpinSpeed = global::AppContainer.Resource.Attribute.ahSpinSpeed;
			global::AndroidHUD.Resource.Attribute.ahText = global::AppContainer.Resource.Attribute.ahText;
			global::AndroidHUD.Resource.Attribute.ahTextColor = global::AppContainer.Resource.Attribute.ahTextColor;
			global::AndroidHUD.Resource.Attribute.ahTextSize = global::AppContainer.Resource.Attribute.ahTextSize;
			global::AndroidHUD.Resource.Drawable.ic_errorstatus = global::AppContainer.Resource.Drawable.ic_errorstatus;
			global::AndroidHUD.Resource.Drawable.ic_successstatus = global::AppContainer.Resource.Drawable.ic_successstatus;
			global::AndroidHUD.Resource.Drawable.roundedbg = global::AppContainer.Resource.Drawable.roundedbg;
			global::AndroidHUD.Resource.Drawable.roundedbgdark = global::AppContainer.Resource.Drawable.roundedbgdark;
			global::AndroidHUD.Resource.Id.loadingImage = global::AppContainer.Resource.Id.loadingImage;
			global::AndroidHUD.Resource.Id.loadingProgressBar = global::AppContainer.Resource.Id.loadingProgressBar;
			global::AndroidHUD.Resource.Id.loadingProgressWheel = global::AppContainer.Resource.Id.loadingProgressWheel;
			global::AndroidHUD.Resource.Id.textViewStatus = global::AppContainer.Resource.Id.textViewStatus;
			global::AndroidHUD.Resource.Layout.loading = global::AppContainer.Resource.Layout.loading;
			global::AndroidHUD.Resource.Layout.loadingimage = global::AppContainer.Resource.Layout.loadingimage;
			global::AndroidHUD.Resource.Layout.loadingprogress = global::AppContainer.Resource.Layout.loadingprogress;
			global::AndroidHUD.Resource.String.library_name = global::AppContainer.Resource.String.library_name;
			global::AndroidHUD.Resource.Styleable.ProgressWheel = global::AppContainer.Resource.Styleable.ProgressWheel;
			global::AndroidHUD.Resource.Styleable.ProgressWheel_ahBarColor = global::AppContainer.Resource.Styleable.ProgressWheel_ahBarColor;
			global::AndroidHUD.Resource.Styleable.ProgressWheel_ahBarLength = global::AppContainer.Resource.Styleable.ProgressWheel_ahBarLength;
			global::AndroidHUD.Resource.Styleable.ProgressWheel_ahBarWidth = global::AppContainer.Resource.Styleable.ProgressWheel_ahBarWidth;
			global::AndroidHUD.Resource.Styleable.ProgressWheel_ahCircleColor = global::AppContainer.Resource.Styleable.ProgressWheel_ahCircleColor;
			global::AndroidHUD.Resource.Styleable.ProgressWheel_ahDelayMillis = global::AppContainer.Resource.Styleable.ProgressWheel_ahDelayMillis;
			global::AndroidHUD.Resource.Styleable.ProgressWheel_ahRadius = global::AppContainer.Resource.Styleable.ProgressWheel_ahRadius;
			global::AndroidHUD.Resource.Styleable.ProgressWheel_ahRimColor = global::AppContainer.Resource.Styleable.ProgressWheel_ahRimColor;
			global::AndroidHUD.Resource.Styleable.ProgressWheel_ahRimWidth = global::AppContainer.Resource.Styleable.ProgressWheel_ahRimWidth;
			global::AndroidHUD.Resource.Styleable.ProgressWheel_ahSpinSpeed = global::AppContainer.Resource.Styleable.ProgressWheel_ahSpinSpeed;
			global::AndroidHUD.Resource.Styleable.ProgressWheel_ahText = global::AppContainer.Resource.Styleable.ProgressWheel_ahText;
			global::AndroidHUD.Resource.Styleable.ProgressWheel_ahTextColor = global::AppContainer.Resource.Styleable.ProgressWheel_ahTextColor;
			global::AndroidHUD.Resource.Styleable.ProgressWheel_ahTextSize = global::AppContainer.Resource.Styleable.ProgressWheel_ahTextSize;
		}
		
		public partial class Attribute {
			
			// aapt resource value: 0x7f010003
			public const int ahBarColor = 2130771971;
			
			// aapt resource value: 0x7f01000b
			public const int ahBarLength = 2130771979;
			
			// aapt resource value: 0x7f01000a
			public const int ahBarWidth = 2130771978;
			
			// aapt resource value: 0x7f010008
			public const int ahCircleColor = 2130771976;
			
			// aapt resource value: 0x7f010007
			public const int ahDelayMillis = 2130771975;
			
			// aapt resource value: 0x7f010009
			public const int ahRadius = 2130771977;
			
			// aapt resource value: 0x7f010004
			public const int ahRimColor = 2130771972;
			
			// aapt resource value: 0x7f010005
			public const int ahRimWidth = 2130771973;
			
			// aapt resource value: 0x7f010006
			public const int ahSpinSpeed = 2130771974;
			
			// aapt resource value: 0x7f010000
			public const int ahText = 2130771968;
			
			// aapt resource value: 0x7f010001
			public const int ahTextColor = 2130771969;
			
			// aapt resource value: 0x7f010002
			public const int ahTextSize = 2130771970;
			
			static Attribute() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Attribute() {
			}
		}
		
		public partial class Drawable {
			
			// aapt resource value: 0x7f020000
			public const int aggiornato = 2130837504;
			
			// aapt resource value: 0x7f020001
			public const int anomalia = 2130837505;
			
			// aapt resource value: 0x7f020002
			public const int camion = 2130837506;
			
			// aapt resource value: 0x7f020003
			public const int completo = 2130837507;
			
			// aapt resource value: 0x7f020004
			public const int dafare = 2130837508;
			
			// aapt resource value: 0x7f020005
			public const int eliminato = 2130837509;
			
			// aapt resource value: 0x7f020006
			public const int ic_errorstatus = 2130837510;
			
			// aapt resource value: 0x7f020007
			public const int ic_successstatus = 2130837511;
			
			// aapt resource value: 0x7f020008
			public const int Icon = 2130837512;
			
			// aapt resource value: 0x7f02000f
			public const int lampeggia_bianco = 2130837519;
			
			// aapt resource value: 0x7f020010
			public const int lampeggia_giallo = 2130837520;
			
			// aapt resource value: 0x7f020011
			public const int lampeggia_rosso = 2130837521;
			
			// aapt resource value: 0x7f020012
			public const int lampeggia_verde = 2130837522;
			
			// aapt resource value: 0x7f020009
			public const int nuovo = 2130837513;
			
			// aapt resource value: 0x7f02000a
			public const int parziale = 2130837514;
			
			// aapt resource value: 0x7f02000b
			public const int roundedbg = 2130837515;
			
			// aapt resource value: 0x7f02000c
			public const int roundedbgdark = 2130837516;
			
			// aapt resource value: 0x7f02000d
			public const int SiltNuovo = 2130837517;
			
			// aapt resource value: 0x7f02000e
			public const int trasparente = 2130837518;
			
			static Drawable() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Drawable() {
			}
		}
		
		public partial class Id {
			
			// aapt resource value: 0x7f050053
			public const int DataRow = 2131034195;
			
			// aapt resource value: 0x7f050058
			public const int ExpListView = 2131034200;
			
			// aapt resource value: 0x7f05004f
			public const int Row0 = 2131034191;
			
			// aapt resource value: 0x7f050051
			public const int Row1 = 2131034193;
			
			// aapt resource value: 0x7f05004a
			public const int RowAnomalie = 2131034186;
			
			// aapt resource value: 0x7f050035
			public const int RowArrivato = 2131034165;
			
			// aapt resource value: 0x7f05003c
			public const int RowContainer1 = 2131034172;
			
			// aapt resource value: 0x7f050041
			public const int RowContainer2 = 2131034177;
			
			// aapt resource value: 0x7f05002b
			public const int RowNote = 2131034155;
			
			// aapt resource value: 0x7f050039
			public const int RowOrario = 2131034169;
			
			// aapt resource value: 0x7f050044
			public const int RowSigillo1 = 2131034180;
			
			// aapt resource value: 0x7f050048
			public const int RowSigillo2 = 2131034184;
			
			// aapt resource value: 0x7f05002f
			public const int RowTarga = 2131034159;
			
			// aapt resource value: 0x7f050059
			public const int ServiziGroupHeader = 2131034201;
			
			// aapt resource value: 0x7f05005a
			public const int apriGiornata = 2131034202;
			
			// aapt resource value: 0x7f050015
			public const int btnApriGiornata = 2131034133;
			
			// aapt resource value: 0x7f050038
			public const int btnCambiaArrivatoA = 2131034168;
			
			// aapt resource value: 0x7f05003b
			public const int btnCambiaOra = 2131034171;
			
			// aapt resource value: 0x7f05005b
			public const int btnCambiaOrario = 2131034203;
			
			// aapt resource value: 0x7f05005c
			public const int btnCambiaOrarioArrivatoA = 2131034204;
			
			// aapt resource value: 0x7f050018
			public const int btnChiudiApp = 2131034136;
			
			// aapt resource value: 0x7f050017
			public const int btnChiudiGiornata = 2131034135;
			
			// aapt resource value: 0x7f05005d
			public const int btnConferma = 2131034205;
			
			// aapt resource value: 0x7f05005e
			public const int btnConfermaGiornata = 2131034206;
			
			// aapt resource value: 0x7f050008
			public const int btnDatePicker = 2131034120;
			
			// aapt resource value: 0x7f050016
			public const int btnElencaServizi = 2131034134;
			
			// aapt resource value: 0x7f050026
			public const int btnLogin = 2131034150;
			
			// aapt resource value: 0x7f050052
			public const int btnNote = 2131034194;
			
			// aapt resource value: 0x7f050019
			public const int btnRimuoviAccesso = 2131034137;
			
			// aapt resource value: 0x7f050005
			public const int btnRimuoviAccesso2 = 2131034117;
			
			// aapt resource value: 0x7f050012
			public const int btnSalva = 2131034130;
			
			// aapt resource value: 0x7f05000b
			public const int btnTimePicker = 2131034123;
			
			// aapt resource value: 0x7f05005f
			public const int buttonAccedi = 2131034207;
			
			// aapt resource value: 0x7f050060
			public const int checkRimanerConnesso = 2131034208;
			
			// aapt resource value: 0x7f050061
			public const int chiudiApp = 2131034209;
			
			// aapt resource value: 0x7f050062
			public const int chiudiGiornata = 2131034210;
			
			// aapt resource value: 0x7f050024
			public const int chkRicordaAccesso = 2131034148;
			
			// aapt resource value: 0x7f050063
			public const int edtArrivatoA = 2131034211;
			
			// aapt resource value: 0x7f050064
			public const int edtNote = 2131034212;
			
			// aapt resource value: 0x7f050065
			public const int edttxtSigillo = 2131034213;
			
			// aapt resource value: 0x7f050066
			public const int edttxtSigillo_2 = 2131034214;
			
			// aapt resource value: 0x7f050067
			public const int elencaServizi = 2131034215;
			
			// aapt resource value: 0x7f050068
			public const int etxOra = 2131034216;
			
			// aapt resource value: 0x7f050069
			public const int etxTarga = 2131034217;
			
			// aapt resource value: 0x7f05001e
			public const int imageView1 = 2131034142;
			
			// aapt resource value: 0x7f05001f
			public const int imageView2 = 2131034143;
			
			// aapt resource value: 0x7f05006a
			public const int imgTappaCorrente = 2131034218;
			
			// aapt resource value: 0x7f050054
			public const int immagine = 2131034196;
			
			// aapt resource value: 0x7f05004b
			public const int lblAnomalia = 2131034187;
			
			// aapt resource value: 0x7f050036
			public const int lblArrivatoA = 2131034166;
			
			// aapt resource value: 0x7f05003d
			public const int lblCodicecontainer1 = 2131034173;
			
			// aapt resource value: 0x7f050042
			public const int lblCodicecontainer2 = 2131034178;
			
			// aapt resource value: 0x7f05000e
			public const int lblKm = 2131034126;
			
			// aapt resource value: 0x7f050010
			public const int lblLitri = 2131034128;
			
			// aapt resource value: 0x7f05006b
			public const int lblMainTitle = 2131034219;
			
			// aapt resource value: 0x7f05002c
			public const int lblNote = 2131034156;
			
			// aapt resource value: 0x7f05003a
			public const int lblOra = 2131034170;
			
			// aapt resource value: 0x7f050045
			public const int lblSigillo1 = 2131034181;
			
			// aapt resource value: 0x7f050049
			public const int lblSigillo2 = 2131034185;
			
			// aapt resource value: 0x7f050030
			public const int lblTarga = 2131034160;
			
			// aapt resource value: 0x7f050000
			public const int linearLayout1 = 2131034112;
			
			// aapt resource value: 0x7f050003
			public const int linearLayout2 = 2131034115;
			
			// aapt resource value: 0x7f050009
			public const int linearLayout3 = 2131034121;
			
			// aapt resource value: 0x7f05000c
			public const int linearLayout4 = 2131034124;
			
			// aapt resource value: 0x7f05001c
			public const int loadingImage = 2131034140;
			
			// aapt resource value: 0x7f05001a
			public const int loadingProgressBar = 2131034138;
			
			// aapt resource value: 0x7f05001d
			public const int loadingProgressWheel = 2131034141;
			
			// aapt resource value: 0x7f050004
			public const int lstElencoServizi = 2131034116;
			
			// aapt resource value: 0x7f05006c
			public const int popupNote = 2131034220;
			
			// aapt resource value: 0x7f05006d
			public const int pulsanteAggiornaNoteServizio = 2131034221;
			
			// aapt resource value: 0x7f05006e
			public const int radioTargaConferma = 2131034222;
			
			// aapt resource value: 0x7f05006f
			public const int radioTargaErrata = 2131034223;
			
			// aapt resource value: 0x7f05004d
			public const int rdbAnomalie = 2131034189;
			
			// aapt resource value: 0x7f050031
			public const int rdbConfermaTarga = 2131034161;
			
			// aapt resource value: 0x7f050032
			public const int rdbConfermata = 2131034162;
			
			// aapt resource value: 0x7f050033
			public const int rdbNonConfermata = 2131034163;
			
			// aapt resource value: 0x7f050070
			public const int rdoGrpAnomalie = 2131034224;
			
			// aapt resource value: 0x7f050011
			public const int relativeLayout1 = 2131034129;
			
			// aapt resource value: 0x7f050023
			public const int relativeLayout2 = 2131034147;
			
			// aapt resource value: 0x7f050025
			public const int relativeLayout3 = 2131034149;
			
			// aapt resource value: 0x7f050071
			public const int rimuoviAccesso = 2131034225;
			
			// aapt resource value: 0x7f050027
			public const int scrollView1 = 2131034151;
			
			// aapt resource value: 0x7f05004c
			public const int scrollView2 = 2131034188;
			
			// aapt resource value: 0x7f050072
			public const int tabRowAnomalia = 2131034226;
			
			// aapt resource value: 0x7f050073
			public const int tabRowContStuffing = 2131034227;
			
			// aapt resource value: 0x7f050074
			public const int tabRowContStuffing2 = 2131034228;
			
			// aapt resource value: 0x7f050075
			public const int tabRowNoteEvento = 2131034229;
			
			// aapt resource value: 0x7f050076
			public const int tabRowSigilliLoad = 2131034230;
			
			// aapt resource value: 0x7f050077
			public const int tabRowSigilliLoad2 = 2131034231;
			
			// aapt resource value: 0x7f050078
			public const int tabRowTarga = 2131034232;
			
			// aapt resource value: 0x7f050079
			public const int tablRowOraArrAlSito = 2131034233;
			
			// aapt resource value: 0x7f05002a
			public const int tableLayout1 = 2131034154;
			
			// aapt resource value: 0x7f05004e
			public const int tableRow1 = 2131034190;
			
			// aapt resource value: 0x7f05007a
			public const int testoApriGiornata = 2131034234;
			
			// aapt resource value: 0x7f05007b
			public const int testoChiudiGiornata = 2131034235;
			
			// aapt resource value: 0x7f05007c
			public const int textPassword = 2131034236;
			
			// aapt resource value: 0x7f05007d
			public const int textUtente = 2131034237;
			
			// aapt resource value: 0x7f050022
			public const int textView1 = 2131034146;
			
			// aapt resource value: 0x7f050002
			public const int textView2 = 2131034114;
			
			// aapt resource value: 0x7f05001b
			public const int textViewStatus = 2131034139;
			
			// aapt resource value: 0x7f050013
			public const int txtApriGiornata = 2131034131;
			
			// aapt resource value: 0x7f050037
			public const int txtArrivatoA = 2131034167;
			
			// aapt resource value: 0x7f050001
			public const int txtBenvenuto = 2131034113;
			
			// aapt resource value: 0x7f05007e
			public const int txtCaption2 = 2131034238;
			
			// aapt resource value: 0x7f05007f
			public const int txtCheckDigitContainer1 = 2131034239;
			
			// aapt resource value: 0x7f050080
			public const int txtCheckDigitContainer2 = 2131034240;
			
			// aapt resource value: 0x7f05003f
			public const int txtCheckDigitContainer_1 = 2131034175;
			
			// aapt resource value: 0x7f050043
			public const int txtCheckDigitContainer_2 = 2131034179;
			
			// aapt resource value: 0x7f050014
			public const int txtChiudiGiornata = 2131034132;
			
			// aapt resource value: 0x7f050081
			public const int txtCodiceCointainer1 = 2131034241;
			
			// aapt resource value: 0x7f050082
			public const int txtCodiceCointainer2 = 2131034242;
			
			// aapt resource value: 0x7f05003e
			public const int txtCodiceContainer_1 = 2131034174;
			
			// aapt resource value: 0x7f050040
			public const int txtCodiceContainer_2 = 2131034176;
			
			// aapt resource value: 0x7f050007
			public const int txtData = 2131034119;
			
			// aapt resource value: 0x7f050083
			public const int txtDataOraFineCorrente = 2131034243;
			
			// aapt resource value: 0x7f050084
			public const int txtDataOraInizioCorrente = 2131034244;
			
			// aapt resource value: 0x7f05000d
			public const int txtKm = 2131034125;
			
			// aapt resource value: 0x7f050085
			public const int txtKmGiornata = 2131034245;
			
			// aapt resource value: 0x7f05002e
			public const int txtLabelDescrizione = 2131034158;
			
			// aapt resource value: 0x7f050006
			public const int txtLabelGiornata = 2131034118;
			
			// aapt resource value: 0x7f050028
			public const int txtLabelNote = 2131034152;
			
			// aapt resource value: 0x7f050029
			public const int txtLabelServizio = 2131034153;
			
			// aapt resource value: 0x7f05000f
			public const int txtLitri = 2131034127;
			
			// aapt resource value: 0x7f05002d
			public const int txtNote = 2131034157;
			
			// aapt resource value: 0x7f050034
			public const int txtNuovaTarga = 2131034164;
			
			// aapt resource value: 0x7f05000a
			public const int txtOra = 2131034122;
			
			// aapt resource value: 0x7f050021
			public const int txtPassword = 2131034145;
			
			// aapt resource value: 0x7f050050
			public const int txtServizio = 2131034192;
			
			// aapt resource value: 0x7f050047
			public const int txtSigillo_1 = 2131034183;
			
			// aapt resource value: 0x7f050046
			public const int txtSigillo_2 = 2131034182;
			
			// aapt resource value: 0x7f050055
			public const int txtTappa = 2131034197;
			
			// aapt resource value: 0x7f050086
			public const int txtTappaCorrente = 2131034246;
			
			// aapt resource value: 0x7f050057
			public const int txtTappaFine = 2131034199;
			
			// aapt resource value: 0x7f050056
			public const int txtTappaInizio = 2131034198;
			
			// aapt resource value: 0x7f050087
			public const int txtTarga = 2131034247;
			
			// aapt resource value: 0x7f050088
			public const int txtTipoEvento = 2131034248;
			
			// aapt resource value: 0x7f050020
			public const int txtUtente = 2131034144;
			
			// aapt resource value: 0x7f050089
			public const int txtUtenteVisibile = 2131034249;
			
			static Id() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Id() {
			}
		}
		
		public partial class Layout {
			
			// aapt resource value: 0x7f030000
			public const int ElencoServiziTappe = 2130903040;
			
			// aapt resource value: 0x7f03000c
			public const int ElencoServiziTappe_ChildRow = 2130903052;
			
			// aapt resource value: 0x7f03000d
			public const int ElencoServiziTappe_GroupRow = 2130903053;
			
			// aapt resource value: 0x7f030001
			public const int Giornata = 2130903041;
			
			// aapt resource value: 0x7f030002
			public const int Home = 2130903042;
			
			// aapt resource value: 0x7f03000e
			public const int Login_Layout = 2130903054;
			
			// aapt resource value: 0x7f03000f
			public const int layModificaTappa = 2130903055;
			
			// aapt resource value: 0x7f030003
			public const int loading = 2130903043;
			
			// aapt resource value: 0x7f030004
			public const int loadingimage = 2130903044;
			
			// aapt resource value: 0x7f030005
			public const int loadingprogress = 2130903045;
			
			// aapt resource value: 0x7f030006
			public const int Main = 2130903046;
			
			// aapt resource value: 0x7f030007
			public const int ModificaNoteServizio = 2130903047;
			
			// aapt resource value: 0x7f030008
			public const int ModificaTappa = 2130903048;
			
			// aapt resource value: 0x7f030009
			public const int NuovaVersione = 2130903049;
			
			// aapt resource value: 0x7f03000a
			public const int Servizi = 2130903050;
			
			// aapt resource value: 0x7f03000b
			public const int Tappe = 2130903051;
			
			static Layout() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Layout() {
			}
		}
		
		public partial class String {
			
			// aapt resource value: 0x7f040004
			public const int ApplicationName = 2130968580;
			
			// aapt resource value: 0x7f040005
			public const int NuovaVersione = 2130968581;
			
			// aapt resource value: 0x7f040002
			public const int Password = 2130968578;
			
			// aapt resource value: 0x7f040003
			public const int TestoPulsante = 2130968579;
			
			// aapt resource value: 0x7f040007
			public const int TimeOut_WebService = 2130968583;
			
			// aapt resource value: 0x7f040008
			public const int TimeOut_WebService_Testo = 2130968584;
			
			// aapt resource value: 0x7f040006
			public const int URL_WebService = 2130968582;
			
			// aapt resource value: 0x7f040001
			public const int Utente = 2130968577;
			
			// aapt resource value: 0x7f040000
			public const int library_name = 2130968576;
			
			static String() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private String() {
			}
		}
		
		public partial class Styleable {
			
			// aapt resource value: 0x7F010000
			public static int[] ProgressWheel = new int[] {
					2130771968,
					2130771969,
					2130771970,
					2130771971,
					2130771972,
					2130771973,
					2130771974,
					2130771975,
					2130771976,
					2130771977,
					2130771978,
					2130771979};
			
			// aapt resource value: 3
			public const int ProgressWheel_ahBarColor = 3;
			
			// aapt resource value: 11
			public const int ProgressWheel_ahBarLength = 11;
			
			// aapt resource value: 10
			public const int ProgressWheel_ahBarWidth = 10;
			
			// aapt resource value: 8
			public const int ProgressWheel_ahCircleColor = 8;
			
			// aapt resource value: 7
			public const int ProgressWheel_ahDelayMillis = 7;
			
			// aapt resource value: 9
			public const int ProgressWheel_ahRadius = 9;
			
			// aapt resource value: 4
			public const int ProgressWheel_ahRimColor = 4;
			
			// aapt resource value: 5
			public const int ProgressWheel_ahRimWidth = 5;
			
			// aapt resource value: 6
			public const int ProgressWheel_ahSpinSpeed = 6;
			
			// aapt resource value: 0
			public const int ProgressWheel_ahText = 0;
			
			// aapt resource value: 1
			public const int ProgressWheel_ahTextColor = 1;
			
			// aapt resource value: 2
			public const int ProgressWheel_ahTextSize = 2;
			
			static Styleable() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Styleable() {
			}
		}
	}
}
#pragma warning restore 1591
