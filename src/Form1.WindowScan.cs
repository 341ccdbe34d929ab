/*
 * Checks one top-level window against a set of known strings and reports each hit. It resolves the
 * executable path of the window's owner and reads the window title. It then compares three things,
 * the file's version resources, the lower-cased title and the lower-cased path, against fixed
 * substrings and against strings decoded at run time by ResourceStrings.DecodeString. Every match
 * calls SendEventReport with MOHAAPlayerName, a message and state.Category, adds one to
 * state.FailureCount through Interlocked, and calls SetOutputBackColor with the same colour.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Net.Sockets;
using System.Net.NetworkInformation;
using System.Security.Principal;
using System.Windows.Forms;
using System.Media;
using Microsoft.Win32;
using System.Runtime;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Management;
using System.Speech;
using System.Security;
using Support;

namespace MOHAAC
{
	public sealed partial class Form1 : Form
	{
		/// <summary>
		/// Callback run once per top-level window, with hWnd as the window handle. It always returns
		/// true, which tells EnumWindows to keep enumerating, so an error on one window never stops
		/// the scan of the rest.
		/// </summary>
		private bool InspectWindow(int hWnd, int lParam)
		{
			// The outer try keeps any exception from leaving the callback. A failure is logged in
			// the catch below, and the method still returns true.
			try
			{
				// Both builders start with a capacity of 256, the same count passed to the Win32
				// reads below, so the buffer size and the limit agree.
				StringBuilder title = new StringBuilder(256);
				StringBuilder path = new StringBuilder(256);
				// A new resolver is made for each window, so nothing carries over from one window
				// to the next.
				ProcessPathResolver resolver = new ProcessPathResolver();
				// The path resolved from the handle goes in first. GetWindowModuleFileName fills
				// the builder only when no path was resolved, so it never overwrites one.
				path.Append(resolver.GetProcessPath(new IntPtr(hWnd)));
				// The fallback runs only when the resolver appended nothing, because appending a
				// null or empty string leaves the builder at length zero.
				if (path.Length == 0)
				{
					GetWindowModuleFileName(hWnd, path, 256);
				}
				// The title is read whether or not a path was found. If the read fails, title
				// stays empty and no title check below can match.
				GetWindowText(new IntPtr(hWnd), title, 256);
				// Everything below, including the title-only checks, runs only when some path was
				// found. A window with no resolvable path gets no checks at all.
				if (!string.IsNullOrEmpty(path.ToString()))
				{
					// This inner try covers only the version-resource checks. If GetVersionInfo
					// throws, for example on a missing file, the empty catch swallows it and the
					// title and path checks still run.
					try
					{
						FileVersionInfo versionInfo = FileVersionInfo.GetVersionInfo(path.ToString());
						// These five nested tests need every one of the fields to be non-empty. A
						// file with, say, no LegalTrademarks skips all the version checks below.
						if (!string.IsNullOrEmpty(versionInfo.FileDescription))
						{
							if (!string.IsNullOrEmpty(versionInfo.ProductName))
							{
								if (!string.IsNullOrEmpty(versionInfo.LegalTrademarks))
								{
									if (!string.IsNullOrEmpty(versionInfo.OriginalFilename))
									{
										if (!string.IsNullOrEmpty(versionInfo.CompanyName))
										{
											// These checks are independent ifs, not else-ifs. One
											// window can match several of them, and each match
											// sends its own report and adds one to FailureCount.
											if (versionInfo.FileDescription.Contains("Injector"))
											{
												// This message has an empty '' slot, so it carries
												// no title, path or file data about the match.
												this.SendEventReport(this.MOHAAPlayerName, "REPORTED: Test Build 3.22 leaked application is being used @ '', db_31100ab42f1e836bbfe14a3ca0338116", this.state.Category, 0);
												// Interlocked.Increment makes the add atomic, so a
												// count that other threads also touch is not lost.
												Interlocked.Increment(ref this.state.FailureCount);
												// The colour is set again on each match. Several
												// matches on one window leave the same result as
												// one.
												this.SetOutputBackColor(Color.LightSalmon);
											}
											// This test is case-sensitive: "Injector" matches but
											// "injector" does not. The tests that lower-case first
											// catch the other spellings.
											if (versionInfo.ProductName.Contains("Injector"))
											{
												this.SendEventReport(this.MOHAAPlayerName, "REPORTED: Test Build 3.22 leaked application is being used @ '', db_31100ab42f1e836bbfe14a3ca0338116", this.state.Category, 0);
												Interlocked.Increment(ref this.state.FailureCount);
												this.SetOutputBackColor(Color.LightSalmon);
											}
											// The field is lower-cased before the search, which
											// makes the test case-insensitive. For example,
											// "MyInjector.EXE" becomes "myinjector.exe" and
											// matches.
											if (versionInfo.ProductName.ToLower().Contains("injector.exe"))
											{
												this.SendEventReport(this.MOHAAPlayerName, "REPORTED: Leaked application 'Injector' is being used @ '', db_3fdfc247a25618d14e651b90667c089d", this.state.Category, 0);
												Interlocked.Increment(ref this.state.FailureCount);
												this.SetOutputBackColor(Color.LightSalmon);
											}
											if (versionInfo.FileDescription.ToLower().Contains("injector.exe"))
											{
												this.SendEventReport(this.MOHAAPlayerName, "REPORTED: Leaked application 'Injector' is being used @ '', db_3fdfc247a25618d14e651b90667c089d", this.state.Category, 0);
												Interlocked.Increment(ref this.state.FailureCount);
												this.SetOutputBackColor(Color.LightSalmon);
											}
											if (versionInfo.OriginalFilename.ToLower().Contains("injector.exe"))
											{
												this.SendEventReport(this.MOHAAPlayerName, "REPORTED: Leaked application 'Injector' is being used @ '', db_3fdfc247a25618d14e651b90667c089d", this.state.Category, 0);
												Interlocked.Increment(ref this.state.FailureCount);
												this.SetOutputBackColor(Color.LightSalmon);
											}
											if (versionInfo.LegalTrademarks.Contains("Injector"))
											{
												this.SendEventReport(this.MOHAAPlayerName, "REPORTED: Test Build 3.22 leaked application is being used @ '', db_31100ab42f1e836bbfe14a3ca0338116", this.state.Category, 0);
												Interlocked.Increment(ref this.state.FailureCount);
												this.SetOutputBackColor(Color.LightSalmon);
											}
											// This comparison is not lower-cased, so only the
											// exact casing of the literal matches.
											if (versionInfo.OriginalFilename.Contains("process_hacker.exe"))
											{
												this.SendEventReport(this.MOHAAPlayerName, "REPORTED: Test Build 3.22 leaked application is being used @ '', db_31100ab42f1e836bbfe14a3ca0338116", this.state.Category, 0);
												Interlocked.Increment(ref this.state.FailureCount);
												this.SetOutputBackColor(Color.LightSalmon);
											}
											// CompanyName is matched as a case-sensitive substring
											// of the literal URL.
											if (versionInfo.CompanyName.Contains("http://processhacker.sourceforge.net/donate.php"))
											{
												this.SendEventReport(this.MOHAAPlayerName, "REPORTED: 'Process Hacker' is being used to manipulate the game @ '', db_5cf45d2d89b3282ba33cb97a34cd555b", this.state.Category, 0);
												Interlocked.Increment(ref this.state.FailureCount);
												this.SetOutputBackColor(Color.LightSalmon);
											}
										}
									}
								}
							}
						}
					}
					catch
					{
					}
					// From here on, the title is lower-cased before each search, so a title such
					// as "SoundPad - Main" matches "soundpad".
					if (title.ToString().ToLower().Contains("soundpad"))
					{
						this.SendEventReport(this.MOHAAPlayerName, "REPORTED: User has 'SoundPad' vocal assistant which is unauthorized, db_85bf192ad4d2a87b81b97f0c1fb921c8", this.state.Category, 0);
						Interlocked.Increment(ref this.state.FailureCount);
						this.SetOutputBackColor(Color.LightSalmon);
					}
					if (title.ToString().ToLower().Contains("microsoft.windowsmediaplayer"))
					{
						// The title is a StringBuilder, so the concatenation calls its ToString.
						// The report therefore carries the title as read, not the lower-cased
						// copy.
						this.SendEventReport(this.MOHAAPlayerName, "REPORTED: UnauthorizedWindowsMediaPlayer @ '" + title + "', db_ea6c491bec849591bfac646acc48ac85", this.state.Category, 0);
						Interlocked.Increment(ref this.state.FailureCount);
						this.SetOutputBackColor(Color.LightSalmon);
					}
					if (title.ToString().ToLower().Contains("injector.exe"))
					{
						this.SendEventReport(this.MOHAAPlayerName, "REPORTED: Leaked application 'Injector' is being used @ '" + title + "', db_3fdfc247a25618d14e651b90667c089d", this.state.Category, 0);
						Interlocked.Increment(ref this.state.FailureCount);
						this.SetOutputBackColor(Color.LightSalmon);
					}
					// The decoded search strings are compared against a lower-cased title. One of
					// them can only match if its decoded text is itself lower case.
					if (title.ToString().ToLower().Contains(ResourceStrings.DecodeString(69313)))
					{
						this.SendEventReport(this.MOHAAPlayerName, "REPORTED: UnauthorizedWindowsMediaPlayer @ '" + title + "', db_ea6c491bec849591bfac646acc48ac85", this.state.Category, 0);
						Interlocked.Increment(ref this.state.FailureCount);
						this.SetOutputBackColor(Color.LightSalmon);
					}
					if (title.ToString().ToLower().Contains(ResourceStrings.DecodeString(69336)))
					{
						// This report text also comes from the decoded table. The same id, 69359,
						// is used again at the next check.
						this.SendEventReport(this.MOHAAPlayerName, ResourceStrings.DecodeString(69359), this.state.Category, 0);
						Interlocked.Increment(ref this.state.FailureCount);
						this.SetOutputBackColor(Color.LightSalmon);
					}
					if (title.ToString().ToLower().Contains(ResourceStrings.DecodeString(69464)))
					{
						this.SendEventReport(this.MOHAAPlayerName, ResourceStrings.DecodeString(69359), this.state.Category, 0);
						Interlocked.Increment(ref this.state.FailureCount);
						this.SetOutputBackColor(Color.LightSalmon);
					}
					if (title.ToString().ToLower().Contains(ResourceStrings.DecodeString(69485)))
					{
						this.SendEventReport(this.MOHAAPlayerName, "REPORTED: Test Build 3.22 leaked application is being used @ '', db_31100ab42f1e836bbfe14a3ca0338116", this.state.Category, 0);
						Interlocked.Increment(ref this.state.FailureCount);
						this.SetOutputBackColor(Color.LightSalmon);
					}
					if (title.ToString().ToLower().Contains(ResourceStrings.DecodeString(69518)))
					{
						this.SendEventReport(this.MOHAAPlayerName, "REPORTED: User has 'SoundPad' vocal assistant which is unauthorized, db_85bf192ad4d2a87b81b97f0c1fb921c8", this.state.Category, 0);
						Interlocked.Increment(ref this.state.FailureCount);
						this.SetOutputBackColor(Color.LightSalmon);
					}
					// These two literal titles are plain lower-case substrings. For example, a
					// title "MyGameTrainer v2" lower-cases to contain "gametrainer" and matches.
					if (title.ToString().ToLower().Contains("stream_server_debug"))
					{
						this.SendEventReport(this.MOHAAPlayerName, "REPORTED: User suspicious of using a debugger, db_e73c9bf520c380376eeba3aec293ea19", this.state.Category, 0);
						Interlocked.Increment(ref this.state.FailureCount);
						this.SetOutputBackColor(Color.LightSalmon);
					}
					if (title.ToString().ToLower().Contains("gametrainer"))
					{
						this.SendEventReport(this.MOHAAPlayerName, "REPORTED: User suspicious of using gametrainer @ '" + title + "'", this.state.Category, 0);
						Interlocked.Increment(ref this.state.FailureCount);
						this.SetOutputBackColor(Color.LightSalmon);
					}
					// The path checks follow the same rule as the title checks: the path is
					// lower-cased, so the decoded strings must be lower case to match.
					if (path.ToString().ToLower().Contains(ResourceStrings.DecodeString(69809)))
					{
						this.SendEventReport(this.MOHAAPlayerName, "REPORTED: User has 'SoundPad' vocal assistant which is unauthorized, db_85bf192ad4d2a87b81b97f0c1fb921c8", this.state.Category, 0);
						Interlocked.Increment(ref this.state.FailureCount);
						this.SetOutputBackColor(Color.LightSalmon);
					}
					// Ids 69464 and 69336 are searched for in both the title and the path. One
					// window can match both and send two reports.
					if (path.ToString().ToLower().Contains(ResourceStrings.DecodeString(69464)))
					{
						this.SendEventReport(this.MOHAAPlayerName, ResourceStrings.DecodeString(69840), this.state.Category, 0);
						Interlocked.Increment(ref this.state.FailureCount);
						this.SetOutputBackColor(Color.LightSalmon);
					}
					if (path.ToString().ToLower().Contains(ResourceStrings.DecodeString(69336)))
					{
						this.SendEventReport(this.MOHAAPlayerName, ResourceStrings.DecodeString(69840), this.state.Category, 0);
						Interlocked.Increment(ref this.state.FailureCount);
						this.SetOutputBackColor(Color.LightSalmon);
					}
					if (path.ToString().ToLower().Contains(ResourceStrings.DecodeString(69965)))
					{
						this.SendEventReport(this.MOHAAPlayerName, "REPORTED: Test Build 3.22 leaked application is being used @ '', db_31100ab42f1e836bbfe14a3ca0338116", this.state.Category, 0);
						Interlocked.Increment(ref this.state.FailureCount);
						this.SetOutputBackColor(Color.LightSalmon);
					}
					if (path.ToString().ToLower().Contains(ResourceStrings.DecodeString(69976)))
					{
						this.SendEventReport(this.MOHAAPlayerName, "REPORTED: User has 'SoundPad' vocal assistant which is unauthorized, db_85bf192ad4d2a87b81b97f0c1fb921c8", this.state.Category, 0);
						Interlocked.Increment(ref this.state.FailureCount);
						this.SetOutputBackColor(Color.LightSalmon);
					}
					if (path.ToString().ToLower().Contains("injector.exe"))
					{
						// The report joins the path as resolved, a decoded separator (id 34244)
						// and the hash returned by GetMD5HashFromFile. If hashing throws, the
						// outer catch logs it and the remaining checks for this window are
						// skipped.
						this.SendEventReport(this.MOHAAPlayerName, "REPORTED: Leaked application 'Injector' is being used @ '" + path + ResourceStrings.DecodeString(34244) + this.GetMD5HashFromFile(path.ToString()) + "', db_419375c435ac67fd67dea166cdf1edfe", this.state.Category, 0);
						Interlocked.Increment(ref this.state.FailureCount);
						this.SetOutputBackColor(Color.LightSalmon);
					}
					if (path.ToString().ToLower().Contains(ResourceStrings.DecodeString(70069)))
					{
						// This check has the same layout as the one above: the path, the decoded
						// separator and the file hash. Only the matched string and the message
						// differ.
						this.SendEventReport(this.MOHAAPlayerName, "REPORTED: 'Process Hacker' is being used to manipulate the game @ '" + path + ResourceStrings.DecodeString(34244) + this.GetMD5HashFromFile(path.ToString()) + "', db_419375c435ac67fd67dea166cdf1edfe", this.state.Category, 0);
						Interlocked.Increment(ref this.state.FailureCount);
						this.SetOutputBackColor(Color.LightSalmon);
					}
					if (path.ToString().ToLower().Contains(ResourceStrings.DecodeString(70143)))
					{
						this.SendEventReport(this.MOHAAPlayerName, "REPORTED: User has 'SoundPad' vocal assistant which is unauthorized, db_85bf192ad4d2a87b81b97f0c1fb921c8", this.state.Category, 0);
						Interlocked.Increment(ref this.state.FailureCount);
						this.SetOutputBackColor(Color.LightSalmon);
					}
					// The last two checks go back to the title. They run after all the path
					// checks, so an exception above skips them too.
					if (title.ToString().ToLower().Contains(ResourceStrings.DecodeString(70166)))
					{
						this.SendEventReport(this.MOHAAPlayerName, ResourceStrings.DecodeString(70191), this.state.Category, 0);
						Interlocked.Increment(ref this.state.FailureCount);
						this.SetOutputBackColor(Color.LightSalmon);
					}
					if (title.ToString().ToLower().Contains(ResourceStrings.DecodeString(70236)))
					{
						// This message adds the title as read, with no lower-casing.
						this.SendEventReport(this.MOHAAPlayerName, "REPORTED: User suspicious of using the command prompt" + title + "'", this.state.Category, 0);
						Interlocked.Increment(ref this.state.FailureCount);
						this.SetOutputBackColor(Color.LightSalmon);
					}
				}
			}
			catch (Exception ex)
			{
				// Every failure is logged. The log tag names the enumeration callback to make the
				// source easy to find. Only the message of the inner exception is recorded. An
				// empty string is written when there is none, so the log line keeps the same layout.
				Log.AddLine("--------------------------------ERROR--------------------------------- <EnumWindowCallBack> \n" + ex.Message + "\nStack: " + ex.StackTrace + "\nInner: " + (ex.InnerException != null ? ex.InnerException.Message : "") + "\nSource: " + ex.Source);
			}
			// Returning true, even after a caught exception, tells the enumeration to move on to
			// the next window.
			return true;
		}
	}
}
