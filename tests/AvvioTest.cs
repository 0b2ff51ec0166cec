/*
 * Checks the screen the app opens on and that back closes it without a crash, the log's cap of 300
 * lines under a header and its clearing on read, and the date format with leading zeros.
 */
using System;
using System.Collections.Generic;
using AppContainer;
using Xunit;

namespace Tests
{
	public class AvvioTest
	{
		[Fact]
		public void IlTelefonoAvviaLAppSulModuloDiAccesso()
		{
			using (Banco banco = new Banco())
			{
				string schermo = banco.App.Schermo();
				Assert.StartsWith("== AppContainer ==", schermo);
				Assert.Contains("textUtente EditText \"\"", schermo);
				Assert.Contains("textPassword EditText \"\"", schermo);
				Assert.Contains("checkRimanerConnesso CheckBox \"Rimani connesso\"", schermo);
				Assert.Contains("buttonAccedi Button \"Accedi\"", schermo);
				Assert.Contains("(the app is closed)", banco.Fai("back"));
				Assert.Null(banco.Telefono.Crash);
			}
		}

		[Fact]
		public void IlLogTieneLeUltime300RigheSottoLIntestazioneESiSvuotaAllaLettura()
		{
			using (new Banco())
			{
				AppGlobal log = AppGlobal.getInstance();
				// A clearing read first, so only the lines written below are counted.
				log.ReadAllLog(true);
				for (int i = 1; i <= 305; i++)
					log.WriteInfoLog("riga " + i);
				log.WriteErrorLog("guasto");
				List<string> righe = log.ReadAllLog(true);

				// 306 lines are written and 300 kept: riga 1 to 6 drop out, so riga 7 follows the
				// header.
				Assert.Equal(301, righe.Count);
				Assert.Matches(@"^AppContainer\.AppContainer\|v1\.0\|memoria free \d+mb\|Ultime 300 righe:$", righe[0]);
				Assert.EndsWith("|Info|riga 7", righe[1]);
				Assert.EndsWith("|Error|guasto", righe[300]);
				Assert.Single(log.ReadAllLog(false));
			}
		}

		[Fact]
		public void LeDateSiScrivonoGiornoMeseAnnoOraMinutiConLoZero()
		{
			// The 59 seconds are dropped, not rounded: 09:07 stays.
			using (new Banco())
				Assert.Equal("05/03/2024 09:07", new Utilita().GestioneDaDataATesto(new DateTime(2024, 3, 5, 9, 7, 59)));
		}
	}
}
