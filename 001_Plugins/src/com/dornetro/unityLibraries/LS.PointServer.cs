/*
 * Turns the plugin's asynchronous point-server requests into blocking calls, and decrypts Base64
 * Blowfish text. Each request method installs success and error handlers that write into its own
 * local result and starts the request. It then polls the plugin's callback dispatcher through
 * WaitFor until the plugin's busy flag clears or ten seconds pass, and returns whatever the
 * handlers left. The calling thread, and any frame loop on it, is held for the whole wait.
 */
using System;
using System.Text;
using System.Threading;
using Org.BouncyCastle.Crypto.Engines;
using Org.BouncyCastle.Crypto.Parameters;

namespace com.dornetro.unityLibraries {
	public static partial class LS {
		//ポイントサーバー（プラグイン経由）。答えが来るまで一定時間だけ待つ
		public class PointServerUtils {
			public enum PointUpResult {
				Success,
				Error,
			}

			private const int TIMEOUT_MILLIS = 10000;
			private static PointServerUtils instance;

			public static PointServerUtils GetInstance() {
				if (instance == null) {
					instance = new PointServerUtils();
				}
				return instance;
			}

			//石の数。エラーなら-1
			public int GetPointByServer(string appUUID, int initialPoint) {
				int point = -1;
				// Handlers are assigned, not added, so each call replaces those of the previous
				// request. They capture the local point.
				dornetroUnityPlugin2.currentPointWithServerSuccessfulEvent = (sender, e) => { point = dornetroUnityPlugin2.getServeredPoint(); };
				dornetroUnityPlugin2.currentPointWithServerErrorEvent = (sender, e) => { point = -1; };
				dornetroUnityPlugin2.setInitial_point(initialPoint);
				dornetroUnityPlugin2.getCurrentPointWithServer(appUUID);
				// On timeout no handler runs and -1 is returned.
				WaitFor(() => {
					dornetroUnityPlugin2.CurrentPointWithServerCallbackEvent();
					return !dornetroUnityPlugin2.callingCurrentPointWithServerFlag;
				});
				return point;
			}

			public PointUpResult ServerPointUp(int upPoint, string appUUID) {
				// Error is also the result of a timeout.
				PointUpResult result = PointUpResult.Error;
				dornetroUnityPlugin2.pointUpWithServerSuccessfulEvent = (sender, e) => { result = PointUpResult.Success; };
				dornetroUnityPlugin2.pointUpWithServerErrorEvent = (sender, e) => { result = PointUpResult.Error; };
				dornetroUnityPlugin2.setPointUpCheckFlagToFalse();
				dornetroUnityPlugin2.pointUpWithServer(appUUID, upPoint, string.Empty);
				WaitFor(() => {
					dornetroUnityPlugin2.PointUpWithServerCallbackEvent();
					return !dornetroUnityPlugin2.callingPointUpWithServerFlag;
				});
				return result;
			}

			public bool ServerPointUse(string appUUID, int usePoint, string[] values) {
				bool result = false;
				dornetroUnityPlugin2.pointUseWithServerSuccessfulEvent = (sender, e) => { result = true; };
				dornetroUnityPlugin2.pointUseWithServerErrorEvent = (sender, e) => { result = false; };
				// values may hold fewer than three entries; missing ones are sent as empty
				// strings.
				dornetroUnityPlugin2.pointUseWithServer(appUUID, usePoint, Value(values, 0), Value(values, 1), Value(values, 2));
				WaitFor(() => {
					dornetroUnityPlugin2.PointUseWithServerCallbackEvent();
					return !dornetroUnityPlugin2.callingPointUseWithServerFlag;
				});
				return result;
			}

			private static string Value(string[] values, int index) {
				return index < values.Length ? values[index] : string.Empty;
			}

			private static void WaitFor(Func<bool> answered) {
				DateTime limit = DateTime.Now.AddMilliseconds(TIMEOUT_MILLIS);
				// answered is checked before any sleep, so an immediate reply costs no wait.
				// Polling runs every 10 ms against a wall-clock deadline.
				while (!answered() && DateTime.Now < limit) {
					Thread.Sleep(10);
				}
			}
		}

		public static class Blowfish {
			//Base64 → Blowfish(ECB)で復号 → UTF-8。Base64でなければ空文字
			public static string GetDornetroBlowfishDecodedText(string encodedText, string key) {
				byte[] encoded;
				try {
					encoded = Convert.FromBase64String(encodedText);
				} catch (FormatException) {
					return string.Empty;
				}
				BlowfishEngine engine = new BlowfishEngine();
				// The key is used as its UTF-8 bytes.
				engine.Init(false, new KeyParameter(Encoding.UTF8.GetBytes(key)));
				// Only whole 8-byte blocks are decrypted: a 20-byte input yields 16 bytes and
				// drops the last 4.
				byte[] decoded = new byte[encoded.Length - encoded.Length % 8];
				for (int i = 0; i < decoded.Length; i += 8) {
					engine.ProcessBlock(encoded, i, decoded, i);
				}
				// Trailing NUL characters are trimmed from the text.
				return Encoding.UTF8.GetString(decoded).TrimEnd('\0');
			}
		}
	}
}
