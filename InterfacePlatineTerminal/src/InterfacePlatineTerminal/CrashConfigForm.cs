/*
 * Configures a crash-detection module by exchanging text commands with it through CommandSender
 * and showing the replies in form controls. Outgoing strings go through SendCs3Command, and
 * PacketReceived moves each reply to the UI thread and sends it by prefix to a parser that fills
 * the controls. The currentScript field chains multi-step operations: reading info, writing all
 * settings, re-reading after teach-off, and paging through the log one entry per reply. UpdateView
 * turns the current controls into enabled states and threshold labels. Save and Load write and
 * read five lines through the same builders and parsers.
 */
using OBRELIA.Obdario.CrashRemote;
using OBRELIA.Obdario.Hybrid;
using OBRELIA.Obdario.Hybrid.CommandSets;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;
using Properties = OBRELIA.Obdario.ConfigTool.CrashRemote.Properties;

namespace InterfacePlatineTerminal
{
	/// <summary>
	/// The form keeps its state across close and reopen, because closing only hides it;
	/// CommandSender must be set before any button that sends is used.
	/// </summary>
	public class CrashConfigForm : Form
	{
		/// <summary>
		/// Set from the PM field of a GetInfo reply; it is only written back into saved profile
		/// files.
		/// </summary>
		int maxProfileCount;
		/// <summary>
		/// The profile number carried by every outgoing command. A GetInfo P field, a loaded file
		/// or cmdSetProfile changes it.
		/// </summary>
		int currentProfileNumber = 1;
		/// <summary>
		/// The step the form is waiting on. Click handlers set it and PacketReceived advances it or
		/// returns it to Idle.
		/// </summary>
		RunningScript currentScript = RunningScript.Idle;
		/// <summary>
		/// Maps log field keys to column headers. ParseLogEntry keeps any key not found here as its
		/// own header.
		/// </summary>
		Dictionary<string, string> logFieldNames = new Dictionary<string, string>();

		/// <summary>
		/// Decodes the text payload of IfResponse replies.
		/// </summary>
		ASCIIEncoding encoding = new ASCIIEncoding();

		private IContainer components = null;

		private CheckBox chkSumActive;
		private CheckBox chkXActive;
		private CheckBox chkYActive;
		private CheckBox chkZActive;
		private CheckBox chkMicActive;
		private CheckBox chkVibActive;
		private RadioButton radSumITeach;
		private RadioButton radSumMaxTeach;
		private CheckBox chkSumAndMic;
		private CheckBox chkSumAndVib;
		private NumericUpDown numSClass3;
		private NumericUpDown numSClass2;
		private NumericUpDown numSClass1;
		private RadioButton radSCrashFromClass3;
		private RadioButton radSCrashFromClass1;
		private RadioButton radSCrashFromClass2;
		private Button cmdReadConfig;
		private Button cmdTeachOn;
		private Button cmdTeachOff;
		private Button button5;
		private GroupBox grpSum;
		private GroupBox grpX;
		private CheckBox chkXAndMic;
		private CheckBox chkXAndVib;
		private RadioButton radXITeach;
		private RadioButton radXMaxTeach;
		private GroupBox grpY;
		private CheckBox chkYAndMic;
		private CheckBox chkYAndVib;
		private RadioButton radYITeach;
		private RadioButton radYMaxTeach;
		private GroupBox grpZ;
		private CheckBox chkZAndMic;
		private CheckBox chkZAndVib;
		private RadioButton radZITeach;
		private RadioButton radZMaxTeach;
		private GroupBox grpMic;
		private CheckBox chkMicAndVib;
		private CheckBox chkAddXToSum;
		private CheckBox chkAddYToSum;
		private CheckBox chkAddZToSum;
		private GroupBox grpMaxSuchenIn;
		private CheckBox chkAddXToMax;
		private CheckBox chkAddYToMax;
		private CheckBox chkAddZToMax;
		private TabControl tabControl1;
		private TabPage tabPage1;
		private TabPage tabPage2;
		private GroupBox groupBox2;
		private NumericUpDown numMicClass3;
		private RadioButton radMicCrashFromClass2;
		private NumericUpDown numMicClass2;
		private RadioButton radMicCrashFromClass1;
		private NumericUpDown numMicClass1;
		private RadioButton radMicCrashFromClass3;
		private GroupBox groupBox3;
		private Label label20;
		private TextBox txtMicGain;
		private TextBox txtTeachdauer;
		private Label label19;
		private TextBox txtMicLastMax;
		private TextBox txtMicQ;
		private Label label18;
		private TextBox txtMaxYZ;
		private TextBox txtZLastMax;
		private TextBox txtZQ;
		private Label label17;
		private TextBox txtMaxXZ;
		private TextBox txtYLastMax;
		private TextBox txtYQ;
		private Label label16;
		private TextBox txtMaxXY;
		private TextBox txtXLastMax;
		private TextBox txtXQ;
		private Label label15;
		private TextBox txtMaxXYZ;
		private TextBox txtSumLastMax;
		private TextBox txtSumQ;
		private Label label13;
		private Label label12;
		private Label label10;
		private Label label11;
		private TextBox txtModuleInfo;
		private Label label8;
		private TextBox txtTeachBeschreibung;
		private Label label7;
		private Button cmdLoad;
		private Button cmdSave;
		private Label label23;
		private Label label22;
		private Label label21;
		private Label label14;
		private Button cmdWriteTeach;
		private Button cmdWriteConfig;
		private Button cmdSaveToFlash;
		private Label label31;
		private Label label30;
		private Label label29;
		private Label label28;
		private Label label27;
		private Label label26;
		private Label label25;
		private Label lblSelectedSum;
		private Label lblZS3;
		private Label lblZS2;
		private Label lblZS1;
		private Label lblZQ;
		private Label lblYS3;
		private Label lblYS2;
		private Label lblYS1;
		private Label lblYQ;
		private Label lblXS3;
		private Label lblXS2;
		private Label lblXS1;
		private Label lblXQ;
		private Label lblSumS3;
		private Label lblSumS2;
		private Label lblSumS1;
		private Label lblSumQ;
		private Label lblMicS3;
		private Label lblMicS2;
		private Label lblMicS1;
		private Label lblMicQ;
		private Label label35;
		private TabPage tabPage3;
		private NumericUpDown numLogEntryCount;
		private Label label9;
		private Button cmdReadLog;
		private ListView lstLogEntries;
		private CheckBox chkAutoSaveAfterTeachOff;
		private Button cmdSendText;
		private NumericUpDown numProfile;
		private Label label24;
		private Button cmdSetProfile;
		private TextBox txtBetriebsmodus;
		private Label label33;
		private TextBox txtEinbaulage;
		private Label label32;
		private TextBox txtSystemDelayTime;
		private Label label34;
		private TextBox txtEventTimeReadyDelay;
		private TextBox txtEventTimeoutValue;
		private Label label37;
		private Label label36;
		private SaveFileDialog saveFileDialog1;
		private OpenFileDialog openFileDialog1;
		private Button cmdWriteAll;
		private GroupBox groupBox4;
		private TextBox txtBetriebsstunden;
		private Label label38;
		private TextBox txtFehlercode;
		private Label label39;
		private TextBox txtModuleTime;
		private Label label40;
		private Label label43;
		private Label label42;
		private Label label41;
		private Label label44;
		private Label label1;
		private Label label45;
		private Label label2;
		private RadioButton radXCrashFromClass1;
		private RadioButton radXCrashFromClass2;
		private NumericUpDown numXClass3;
		private RadioButton radXCrashFromClass3;
		private NumericUpDown numXClass1;
		private NumericUpDown numXClass2;
		private Label label3;
		private RadioButton radYCrashFromClass1;
		private RadioButton radYCrashFromClass2;
		private NumericUpDown numYClass3;
		private RadioButton radYCrashFromClass3;
		private NumericUpDown numYClass1;
		private NumericUpDown numYClass2;
		private Label label4;
		private RadioButton radZCrashFromClass1;
		private RadioButton radZCrashFromClass2;
		private NumericUpDown numZClass3;
		private RadioButton radZCrashFromClass3;
		private NumericUpDown numZClass1;
		private NumericUpDown numZClass2;
		private GroupBox groupBox8;
		private GroupBox groupBox6;
		private GroupBox groupBox7;
		private GroupBox groupBox5;
		private GroupBox groupBox1;
		private Label label5;
		private Button cmdDeleteLog;
		private TextBox txtVibLastMax;
		private Label label6;
		private Label lblTeachStatus;
		private PictureBox pictureBox1;
		private Label label46;
		private Label label47;
		private PictureBox pictureBox2;
		private Label label48;
		private PictureBox pictureBox3;
		private TextBox txtHybridTime;
		private Label label49;
		private CheckBox chkHybridPresent;
		private DateTimePicker dateReadLogFrom;
		private DateTimePicker dateReadLogTo;
		private Button cmdSwitchFromTo;
		private Button cmdRefreshInfo;
		private CheckBox chkParseExternalReadLogResponses;
		private Button cmdClearLogEntries;
		private Button cmdSaveLogToFile;
		private SaveFileDialog saveFileDialogLogEntries;

		/// <summary>
		/// Used both to send and to supply ModuleAddress for every command; it must be assigned
		/// before any command is sent.
		/// </summary>
		public ICommandSender CommandSender { get; set; }

		public CrashConfigForm()
		{
			InitializeComponent();

			// Runs once with the designer defaults so the enabled states are right from the start.
			// The Q text boxes are still empty, so only the sum thresholds come out, as 0, because
			// txtSumQ is set to "0".
			UpdateView(this, new EventArgs());

			logFieldNames.Add("RTS", "∑ - Duration");
			logFieldNames.Add("QVS", "∑ - QVal");
			logFieldNames.Add("RS", "∑ - Result");
			logFieldNames.Add("RTX", "X - Duration");
			logFieldNames.Add("QVX", "X - QVal");
			logFieldNames.Add("RX", "X - Result");
			logFieldNames.Add("RTY", "Y - Duration");
			logFieldNames.Add("QVY", "Y - QVal");
			logFieldNames.Add("RY", "Y - Result");
			logFieldNames.Add("RTZ", "Z - Duration");
			logFieldNames.Add("QVZ", "Z - QVal");
			logFieldNames.Add("RZ", "Z - Result");
			logFieldNames.Add("RTM", "Mic - Duration");
			logFieldNames.Add("QVM", "Mic - QVal");
			logFieldNames.Add("RM", "Mic - Result");
			logFieldNames.Add("VIB", "Vibration");
			logFieldNames.Add("R", "Event");
			logFieldNames.Add("T", "Total duration");
		}

		/// <summary>
		/// Handles every packet from the sender. Byte 4 selects the command, byte 5 is the status,
		/// and for IfResponse the text runs from byte 8 up to, but not including, the last byte.
		/// </summary>
		internal void PacketReceived(object sender, PacketReceivedEventArgs e)
		{
			// Packets with a bad checksum are dropped before any thread switch.
			if (!e.ChecksumValid)
				return;

			// Invoke blocks the receiving thread until this handler, including any message box it
			// opens, returns on the UI thread.
			if (InvokeRequired)
				Invoke((MethodInvoker)(() => { PacketReceived(sender, e); }));
			else
			{
				var command = (MEKCommand)e.Message[4];
				switch (command)
				{
					case MEKCommand.IfResponse:
						byte status = e.Message[5];
						// A nonzero status drops the reply without any message and without
						// UpdateView.
						if (status == 0)
						{
							// Operation succeeded
							var text = encoding.GetString(e.Message, 8, e.Message.Length - 8 - 1);

							// OK replies advance a chain. For WriteAll, SetText's OK sends
							// SetPara1 (WriteAll2), that OK sends SetPara2 (WaitingForResponse),
							// and that OK shows the message and returns to Idle. In other states,
							// OK only updates lblTeachStatus.
							if (text.StartsWith("OK:"))
							{
								lblTeachStatus.Text = text.Substring(3);

								switch (currentScript)
								{
									case RunningScript.WriteAll1:
										currentScript = RunningScript.WriteAll2;
										cmdWriteConfig_Click(this, new EventArgs());
										break;
									case RunningScript.WriteAll2:
										currentScript = RunningScript.WaitingForResponse;
										cmdWriteTeach_Click(this, new EventArgs());
										break;
									// The info re-read starts only after the user closes the
									// message box.
									case RunningScript.TeachOff:
										currentScript = RunningScript.Idle;
										MessageBox.Show("Ok. " + text.Substring(3));
										cmdReadInfo_Click(this, new EventArgs());
										break;
									case RunningScript.WaitingForResponse:
										currentScript = RunningScript.Idle;
										MessageBox.Show("Ok. " + text.Substring(3));
										break;
								}
							}
							else if (text.StartsWith("Err:"))
							{
								// An Err reply ends a step chain that waits for an OK, or a log
								// read, and reports the error; its later steps are not run.
								if (currentScript == RunningScript.WaitingForResponse || currentScript == RunningScript.WriteAll1
									|| currentScript == RunningScript.WriteAll2 || currentScript == RunningScript.TeachOff
									|| currentScript == RunningScript.ReadLog)
								{
									currentScript = RunningScript.Idle;
									MessageBox.Show(Properties.Resources.Error + ": " + text.Substring(4));
								}
							}
							else if (text.StartsWith("SetPara1:"))
							{
								SetConfigString(text);
							}
							else if (text.StartsWith("SetPara2:"))
							{
								SetProfileString(text);
							}
							else if (text.StartsWith("N:"))
							{
								// Log entries are parsed during a log read or, if the checkbox is
								// set, when they arrive unrequested. A FormatException only writes
								// the line to the console.
								if (currentScript == RunningScript.ReadLog || chkParseExternalReadLogResponses.Checked)
								{
									try
									{
										ParseLogEntry(text);
									}
									catch (FormatException)
									{
										Console.WriteLine(Properties.Resources.InvalidLogEntry + ": " + text);
									}
								}
							}
							else if (text.StartsWith("P:"))
							{
								// GetInfo runs first so that ReadProfil asks for the profile
								// number the module just reported.
								SetGetInfoResponse(text);

								if (currentScript == RunningScript.ReadProfile)
								{
									string cmdStr = string.Format("ReadProfil:{0}", currentProfileNumber);

									SendCs3Command(cmdStr);

									currentScript = RunningScript.Idle;
								}
							}
							else if (text.StartsWith("//"))
							{
								SetModuleInfo(text);
							}
							else if (text.StartsWith("SetText:"))
							{
								SetTeachText(text);
							}

							// Any successful reply refreshes the thresholds, so they follow newly
							// parsed Q and class values.
							UpdateView(this, new EventArgs());
						}
						break;

					case MEKCommand.GetModuleAddress:
						// The address reply only matters as the first step of cmdReadInfo's hybrid
						// chain; its next step reads the clock.
						if (currentScript == RunningScript.ReadModuleAddressBeforeRead)
						{
							currentScript = RunningScript.ReadClockBeforeRead;
							CommandSender.Send(HybridProtocol.BuildReadClockCommand(CommandSender.ModuleAddress), true);
						}
						break;

					case MEKCommand.ReadClock:
						// The clock value is the four bytes from offset 6. A null parse shows
						// "Parse error" instead of a time.
						var timeData = new byte[4];
						Array.Copy(e.Message, 6, timeData, 0, 4);

						txtHybridTime.ExecuteThreadSafe(() =>
						{
							var time = MEKConverter.ParseEKMTime(timeData, 0);
							if (time != null)
								txtHybridTime.Text = time.ToString();
							else
								txtHybridTime.Text = "Parse error";
						});

						// The clock is shown in every case, but only the read chain goes on to
						// GetInfo.
						if (currentScript == RunningScript.ReadClockBeforeRead)
						{
							currentScript = RunningScript.ReadProfile;
							SendGetInfo();
						}
						break;
				}
			}
		}

		void SendGetInfo()
		{
			SendCs3Command("GetInfo;");
		}

		/// <summary>
		/// Splits on ';' and then ':' and uses only the first two parts, so a value is cut at its
		/// first ':'. The first segment's name is the SetText prefix itself, which no case matches.
		/// </summary>
		void SetTeachText(string response)
		{
			string[] fields = response.Split(';');
			foreach (string f in fields)
			{
				string[] fn = f.Split(':');
				if (fn.Length > 1)
				{
					string name = fn[0];
					string value = fn[1];

					switch (name)
					{
						case "TEXT": txtTeachBeschreibung.Text = value; break;
					}
				}
			}
		}

		/// <summary>
		/// A log entry needs N to count at all and D to be shown. N drives paging and D is hex
		/// seconds since 2000-01-01.
		/// </summary>
		void ParseLogEntry(string response)
		{
			string[] fields = response.Split(';');
			int? num = null;
			DateTime? logDate = null;
			Dictionary<string, string> otherFields = new Dictionary<string, string>();
			foreach (string f in fields)
			{
				// Fields go into otherFields in the order they arrive. A key repeated within one
				// entry makes Dictionary.Add throw.
				string[] fn = f.Split(':');
				if (fn.Length > 1)
				{
					string name = fn[0];
					string value = fn[1];

					switch (name)
					{
						case "N":
							num = int.Parse(value);
							continue;
						case "D":
							var secs = int.Parse(value, System.Globalization.NumberStyles.HexNumber);
							// For example "D:E10" is 3600 seconds, so the date becomes 2000-01-01
							// 01:00:00.
							logDate = new DateTime(2000, 1, 1) + TimeSpan.FromSeconds(secs);
							continue;
						case "C":
							// C must hold at least six characters, one flag character each for
							// Sum, X, Y, Z, Mic and Vib, in that order.
							otherFields.Add("∑", value[0].ToString());
							otherFields.Add("X", value[1].ToString());
							otherFields.Add("Y", value[2].ToString());
							otherFields.Add("Z", value[3].ToString());
							otherFields.Add("Mic", value[4].ToString());
							otherFields.Add("Vib", value[5].ToString());
							continue;
						case "QVS":
						case "RS":
							// These two arrive as squares in decimal, so "QVS:400" is shown as 20.
							value = Math.Round(Math.Sqrt(int.Parse(value))).ToString();
							break;
					}

					if (logFieldNames.ContainsKey(name))
						name = logFieldNames[name];

					otherFields.Add(name, value);
				}
			}

			if (num != null)
			{
				if (logDate != null)
				{
					lstLogEntries.ExecuteThreadSafe(() =>
					{
						// Columns are built only from the first shown entry after the list is
						// cleared. Later rows are filled by position, so every entry must carry
						// the same fields in the same order to line up.
						if (lstLogEntries.Columns.Count == 0)
						{
							lstLogEntries.Columns.Add(new ColumnHeader() { Text = "Date", Width = 150 });
							foreach (KeyValuePair<string, string> field in otherFields)
							{
								lstLogEntries.Columns.Add(new ColumnHeader() { Text = field.Key });
							}
						}

						var values = new List<string>();
						values.Add(logDate.ToString());
						foreach (string value in otherFields.Values)
						{
							values.Add(value);
						}

						lstLogEntries.Items.Add(new ListViewItem(values.ToArray()));
					});
				}


				// A positive N asks for the next entry. N of 0 ends the read, sizes the columns to
				// their headers and returns to Idle.
				if (currentScript == RunningScript.ReadLog)
				{
					if (num > 0)
					{
						SendCs3Command("ReadLog:Cmd:NEXT;");
					}
					else
					{
						lstLogEntries.ExecuteThreadSafe(() => lstLogEntries.AutoResizeColumns(ColumnHeaderAutoResizeStyle.HeaderSize));
						currentScript = RunningScript.Idle;
						MessageBox.Show(Properties.Resources.LogHasBeenRead);
					}
				}
			}
		}

		/// <summary>
		/// Fills the info boxes from a GetInfo reply. P and PM are decimal and the rest are hex,
		/// and unknown keys are written to the console.
		/// </summary>
		void SetGetInfoResponse(string response)
		{
			string[] fields = response.Split(';');
			foreach (string f in fields)
			{
				string[] fn = f.Split(':');
				if (fn.Length > 1)
				{
					string name = fn[0];
					string value = fn[1];

					switch (name)
					{
						case "P":
							// numProfile accepts only 1 to 10, so a P outside that range throws
							// before currentProfileNumber is changed.
							numProfile.Value = int.Parse(value);
							currentProfileNumber = int.Parse(value);
							break;
						case "PM":
							maxProfileCount = int.Parse(value);
							break;
						case "TIM":
							// TIM is hex seconds since 2000-01-01, written in the current
							// culture's format. BuildGetInfoString parses it back with
							// DateTime.Parse.
							txtModuleTime.Text = (new DateTime(2000, 1, 1) + TimeSpan.FromSeconds(int.Parse(value, System.Globalization.NumberStyles.HexNumber))).ToString();
							break;
						case "TT":
							// A hex duration such as "3C" (60 seconds) is shown as 00:01:00, and
							// BuildGetInfoString reverses this with TimeSpan.Parse.
							txtTeachdauer.Text = TimeSpan.FromSeconds(int.Parse(value, System.Globalization.NumberStyles.HexNumber)).ToString();
							break;
						case "BT":
							txtBetriebsstunden.Text = TimeSpan.FromSeconds(int.Parse(value, System.Globalization.NumberStyles.HexNumber)).ToString();
							break;
						case "LMS":
							// LMS arrives squared, so "190" (400) is shown as 20.
							txtSumLastMax.Text = Math.Round(Math.Sqrt(int.Parse(value, System.Globalization.NumberStyles.HexNumber))).ToString();
							break;
						case "LMX":
							txtXLastMax.Text = int.Parse(value, System.Globalization.NumberStyles.HexNumber).ToString();
							break;
						case "LMY":
							txtYLastMax.Text = int.Parse(value, System.Globalization.NumberStyles.HexNumber).ToString();
							break;
						case "LMZ":
							txtZLastMax.Text = int.Parse(value, System.Globalization.NumberStyles.HexNumber).ToString();
							break;
						case "LMM":
							txtMicLastMax.Text = int.Parse(value, System.Globalization.NumberStyles.HexNumber).ToString();
							break;
						case "LMV":
							txtVibLastMax.Text = int.Parse(value, System.Globalization.NumberStyles.HexNumber).ToString();
							break;
						case "ERR":
							var fehlercode = int.Parse(value, System.Globalization.NumberStyles.HexNumber);
							txtFehlercode.Text = fehlercode.ToString();
							// Any nonzero error code colours the box red. Zero restores the normal
							// control colour.
							txtFehlercode.BackColor = fehlercode == 0 ? SystemColors.Control : Color.Red;
							break;

						default:
							Console.WriteLine("Unknown field in GetInfo {0}: {1}", name, value);
							break;
					}
				}
			}
		}

		void SetModuleInfo(string response)
		{
			// Drops the leading "//" that selected this parser. BuildModuleInfoString adds it back
			// when saving.
			txtModuleInfo.Text = response.Substring(2);
		}
		/// <summary>
		/// Fills the teach boxes from a SetPara2 reply or a saved line. The single-axis Q values
		/// are hex, the pair and triple maxima are hex squares shown as their rounded roots, and MG
		/// and POS are decimal.
		/// </summary>
		void SetProfileString(string response)
		{
			string[] fields = response.Split(';');
			int? profileNumber = null;
			foreach (string f in fields)
			{
				string[] fn = f.Split(':');
				if (fn.Length > 1)
				{
					string name = fn[0];
					string value = fn[1];

					switch (name)
					{
						case "P":
							profileNumber = int.Parse(value);
							break;
						case "TX":
							txtXQ.Text = int.Parse(value, System.Globalization.NumberStyles.HexNumber).ToString();
							break;
						case "TY":
							txtYQ.Text = int.Parse(value, System.Globalization.NumberStyles.HexNumber).ToString();
							break;
						case "TZ":
							txtZQ.Text = int.Parse(value, System.Globalization.NumberStyles.HexNumber).ToString();
							break;
						case "TM":
							txtMicQ.Text = int.Parse(value, System.Globalization.NumberStyles.HexNumber).ToString();
							break;
						case "SXYZ":
							// For example "SXYZ:64" is 100, so the box shows 10.
							txtMaxXYZ.Text = Math.Round(Math.Sqrt(int.Parse(value, System.Globalization.NumberStyles.HexNumber))).ToString();
							break;
						case "SXY":
							txtMaxXY.Text = Math.Round(Math.Sqrt(int.Parse(value, System.Globalization.NumberStyles.HexNumber))).ToString();
							break;
						case "SXZ":
							txtMaxXZ.Text = Math.Round(Math.Sqrt(int.Parse(value, System.Globalization.NumberStyles.HexNumber))).ToString();
							break;
						case "SYZ":
							txtMaxYZ.Text = Math.Round(Math.Sqrt(int.Parse(value, System.Globalization.NumberStyles.HexNumber))).ToString();
							break;
						case "MG":
							txtMicGain.Text = int.Parse(value).ToString();
							break;
						case "POS":
							txtEinbaulage.Text = int.Parse(value).ToString();
							break;
						case "MOD":
							txtBetriebsmodus.Text = int.Parse(value, System.Globalization.NumberStyles.HexNumber).ToString();
							break;
						case "SDT":
							txtSystemDelayTime.Text = int.Parse(value, System.Globalization.NumberStyles.HexNumber).ToString();
							break;
						case "EVTO":
							txtEventTimeoutValue.Text = int.Parse(value, System.Globalization.NumberStyles.HexNumber).ToString();
							break;
						case "EVTR":
							txtEventTimeReadyDelay.Text = int.Parse(value, System.Globalization.NumberStyles.HexNumber).ToString();
							break;
					}
				}
			}
		}

		/// <summary>
		/// Sets the channel checkboxes, class offsets and crash-from radios from a SetPara1 string.
		/// Its first segment is named by the prefix, so a P there falls to no case.
		/// </summary>
		void SetConfigString(string response)
		{
			string[] fields = response.Split(';');
			int? profileNumber = null;
			foreach (string f in fields)
			{
				string[] fn = f.Split(':');
				if (fn.Length > 1)
				{
					string name = fn[0];
					string value = fn[1];

					switch (name)
					{
						case "P": profileNumber = int.Parse(value); break;
						case "S":
							// Only the low byte of the hex value is used as the channel flags.
							var sFlags = (ChannelFlags)(byte)int.Parse(value, System.Globalization.NumberStyles.HexNumber);
							chkSumActive.Checked = (sFlags & ChannelFlags.Active) > 0;
							chkSumAndMic.Checked = (sFlags & ChannelFlags.AndMic) > 0;
							chkSumAndVib.Checked = (sFlags & ChannelFlags.AndVib) > 0;
							radSumMaxTeach.Checked = (sFlags & ChannelFlags.MaxTeach) > 0;
							// Exactly one of the two teach radios is checked, decided by the
							// MaxTeach bit alone.
							radSumITeach.Checked = (sFlags & ChannelFlags.MaxTeach) == 0;
							break;
						case "X":
							var xFlags = (ChannelFlags)(byte)int.Parse(value, System.Globalization.NumberStyles.HexNumber);
							chkXActive.Checked = (xFlags & ChannelFlags.Active) > 0;
							chkXAndMic.Checked = (xFlags & ChannelFlags.AndMic) > 0;
							chkXAndVib.Checked = (xFlags & ChannelFlags.AndVib) > 0;
							chkAddXToSum.Checked = (xFlags & ChannelFlags.AddToSum) > 0;
							chkAddXToMax.Checked = (xFlags & ChannelFlags.ForMaxTeach) > 0;
							radXMaxTeach.Checked = (xFlags & ChannelFlags.MaxTeach) > 0;
							radXITeach.Checked = (xFlags & ChannelFlags.MaxTeach) == 0;
							break;
						case "Y":
							var yFlags = (ChannelFlags)(byte)int.Parse(value, System.Globalization.NumberStyles.HexNumber);
							chkYActive.Checked = (yFlags & ChannelFlags.Active) > 0;
							chkYAndMic.Checked = (yFlags & ChannelFlags.AndMic) > 0;
							chkYAndVib.Checked = (yFlags & ChannelFlags.AndVib) > 0;
							chkAddYToSum.Checked = (yFlags & ChannelFlags.AddToSum) > 0;
							chkAddYToMax.Checked = (yFlags & ChannelFlags.ForMaxTeach) > 0;
							radYMaxTeach.Checked = (yFlags & ChannelFlags.MaxTeach) > 0;
							radYITeach.Checked = (yFlags & ChannelFlags.MaxTeach) == 0;
							break;
						case "Z":
							var zFlags = (ChannelFlags)(byte)int.Parse(value, System.Globalization.NumberStyles.HexNumber);
							chkZActive.Checked = (zFlags & ChannelFlags.Active) > 0;
							chkZAndMic.Checked = (zFlags & ChannelFlags.AndMic) > 0;
							chkZAndVib.Checked = (zFlags & ChannelFlags.AndVib) > 0;
							chkAddZToSum.Checked = (zFlags & ChannelFlags.AddToSum) > 0;
							chkAddZToMax.Checked = (zFlags & ChannelFlags.ForMaxTeach) > 0;
							radZMaxTeach.Checked = (zFlags & ChannelFlags.MaxTeach) > 0;
							radZITeach.Checked = (zFlags & ChannelFlags.MaxTeach) == 0;
							break;
						case "M":
							var mFlags = (ChannelFlags)(byte)int.Parse(value, System.Globalization.NumberStyles.HexNumber);
							chkMicActive.Checked = (mFlags & ChannelFlags.Active) > 0;
							chkMicAndVib.Checked = (mFlags & ChannelFlags.AndVib) > 0;
							break;
						case "V":
							var vFlags = (ChannelFlags)(byte)int.Parse(value, System.Globalization.NumberStyles.HexNumber);
							chkVibActive.Checked = (vFlags & ChannelFlags.Active) > 0;
							break;
						case "C1":
							// Five '|'-separated decimal offsets in the order Sum, X, Y, Z, Mic.
							// Each must lie within -100 to 9999 or the NumericUpDown throws.
							var c1Str = value.Split('|');
							numSClass1.Value = int.Parse(c1Str[0]);
							numXClass1.Value = int.Parse(c1Str[1]);
							numYClass1.Value = int.Parse(c1Str[2]);
							numZClass1.Value = int.Parse(c1Str[3]);
							numMicClass1.Value = int.Parse(c1Str[4]);
							break;
						case "C2":
							var c2Str = value.Split('|');
							numSClass2.Value = int.Parse(c2Str[0]);
							numXClass2.Value = int.Parse(c2Str[1]);
							numYClass2.Value = int.Parse(c2Str[2]);
							numZClass2.Value = int.Parse(c2Str[3]);
							numMicClass2.Value = int.Parse(c2Str[4]);
							break;
						case "C3":
							var c3Str = value.Split('|');
							numSClass3.Value = int.Parse(c3Str[0]);
							numXClass3.Value = int.Parse(c3Str[1]);
							numYClass3.Value = int.Parse(c3Str[2]);
							numZClass3.Value = int.Parse(c3Str[3]);
							numMicClass3.Value = int.Parse(c3Str[4]);
							break;
						case "CO":
							var crashStr = value.Split('|');
							// Crash-from values 1 to 3 pick a radio. Any other value leaves that
							// channel's radios as they were.
							switch (int.Parse(crashStr[0], System.Globalization.NumberStyles.HexNumber))
							{
								case 1: radSCrashFromClass1.Checked = true; break;
								case 2: radSCrashFromClass2.Checked = true; break;
								case 3: radSCrashFromClass3.Checked = true; break;
							}
							switch (int.Parse(crashStr[1], System.Globalization.NumberStyles.HexNumber))
							{
								case 1: radXCrashFromClass1.Checked = true; break;
								case 2: radXCrashFromClass2.Checked = true; break;
								case 3: radXCrashFromClass3.Checked = true; break;
							}
							switch (int.Parse(crashStr[2], System.Globalization.NumberStyles.HexNumber))
							{
								case 1: radYCrashFromClass1.Checked = true; break;
								case 2: radYCrashFromClass2.Checked = true; break;
								case 3: radYCrashFromClass3.Checked = true; break;
							}
							switch (int.Parse(crashStr[3], System.Globalization.NumberStyles.HexNumber))
							{
								case 1: radZCrashFromClass1.Checked = true; break;
								case 2: radZCrashFromClass2.Checked = true; break;
								case 3: radZCrashFromClass3.Checked = true; break;
							}
							switch (int.Parse(crashStr[4], System.Globalization.NumberStyles.HexNumber))
							{
								case 1: radMicCrashFromClass1.Checked = true; break;
								case 2: radMicCrashFromClass2.Checked = true; break;
								case 3: radMicCrashFromClass3.Checked = true; break;
							}
							break;
					}
				}
			}
			// Refreshes once for the whole batch, even though many of the changes above have
			// already raised UpdateView through control events.
			UpdateView(this, null);
		}

		/// <summary>
		/// Recomputes which groups are enabled and the crash thresholds from the current controls.
		/// Control events call it, as do both constructor and parsers.
		/// </summary>
		void UpdateView(object sender, EventArgs e)
		{
			// If any channel is ANDed with Mic or Vib, that checkbox is locked, matching
			// BuildConfigString, which then sends that sensor as active.
			var micMaxActive = chkSumAndMic.Checked || chkXAndMic.Checked || chkYAndMic.Checked || chkZAndMic.Checked;
			chkMicActive.Enabled = !micMaxActive;
			var vibMaxActive = chkSumAndVib.Checked || chkXAndVib.Checked || chkYAndVib.Checked || chkZAndVib.Checked || chkMicAndVib.Checked;
			chkVibActive.Enabled = !vibMaxActive;

			grpSum.Enabled = chkSumActive.Checked;
			grpX.Enabled = chkXActive.Checked;
			grpY.Enabled = chkYActive.Checked;
			grpZ.Enabled = chkZActive.Checked;
			grpMic.Enabled = chkMicActive.Checked && !micMaxActive;

			grpMaxSuchenIn.Enabled = chkSumActive.Checked || chkXActive.Checked || chkYActive.Checked || chkZActive.Checked;

			// The largest matching combination wins. X+Y+Z comes before the pairs, and a single
			// axis or none gives "-" with Q 0.
			if (chkAddXToSum.Checked && chkAddYToSum.Checked && chkAddZToSum.Checked)
			{
				lblSelectedSum.Text = "∑ (X,Y,Z)";
				txtSumQ.Text = txtMaxXYZ.Text;
			}
			else if (chkAddXToSum.Checked && chkAddYToSum.Checked)
			{
				lblSelectedSum.Text = "∑ (X,Y)";
				txtSumQ.Text = txtMaxXY.Text;
			}
			else if (chkAddXToSum.Checked && chkAddZToSum.Checked)
			{
				lblSelectedSum.Text = "∑ (X,Z)";
				txtSumQ.Text = txtMaxXZ.Text;
			}
			else if (chkAddYToSum.Checked && chkAddZToSum.Checked)
			{
				lblSelectedSum.Text = "∑ (Y,Z)";
				txtSumQ.Text = txtMaxYZ.Text;
			}
			else
			{
				lblSelectedSum.Text = "-";
				txtSumQ.Text = "0";
			}

			// Calculate the crash criteria limits. Each channel has its own try, so a Q box that
			// holds no number leaves only its own thresholds as they were.
			try
			{
				lblSumQ.Text = txtSumQ.Text;
				// A threshold is Q*(class+100)/100 in decimal, so Q 200 with class 25 gives 250.
				// The sum is not rounded, so Q 15 with class 10 shows 16.5.
				lblSumS1.Text = (int.Parse(txtSumQ.Text) * (numSClass1.Value + 100) / 100).ToString();
				lblSumS2.Text = (int.Parse(txtSumQ.Text) * (numSClass2.Value + 100) / 100).ToString();
				lblSumS3.Text = (int.Parse(txtSumQ.Text) * (numSClass3.Value + 100) / 100).ToString();
			}
			catch (FormatException) { }
			try
			{
				lblXQ.Text = txtXQ.Text;
				// Math.Round on a decimal rounds halves to even, so Q 15 with class 10 gives 16.5,
				// shown as 16.
				lblXS1.Text = Math.Round(int.Parse(txtXQ.Text) * (numXClass1.Value + 100) / 100).ToString();
				lblXS2.Text = Math.Round(int.Parse(txtXQ.Text) * (numXClass2.Value + 100) / 100).ToString();
				lblXS3.Text = Math.Round(int.Parse(txtXQ.Text) * (numXClass3.Value + 100) / 100).ToString();
			}
			catch (FormatException) { }
			try
			{
				lblYQ.Text = txtYQ.Text;
				lblYS1.Text = Math.Round(int.Parse(txtYQ.Text) * (numYClass1.Value + 100) / 100).ToString();
				lblYS2.Text = Math.Round(int.Parse(txtYQ.Text) * (numYClass2.Value + 100) / 100).ToString();
				lblYS3.Text = Math.Round(int.Parse(txtYQ.Text) * (numYClass3.Value + 100) / 100).ToString();
			}
			catch (FormatException) { }
			try
			{
				lblZQ.Text = txtZQ.Text;
				lblZS1.Text = Math.Round(int.Parse(txtZQ.Text) * (numZClass1.Value + 100) / 100).ToString();
				lblZS2.Text = Math.Round(int.Parse(txtZQ.Text) * (numZClass2.Value + 100) / 100).ToString();
				lblZS3.Text = Math.Round(int.Parse(txtZQ.Text) * (numZClass3.Value + 100) / 100).ToString();
			}
			catch (FormatException) { }
			try
			{
				lblMicQ.Text = txtMicQ.Text;
				lblMicS1.Text = Math.Round(int.Parse(txtMicQ.Text) * (numMicClass1.Value + 100) / 100).ToString();
				lblMicS2.Text = Math.Round(int.Parse(txtMicQ.Text) * (numMicClass2.Value + 100) / 100).ToString();
				lblMicS3.Text = Math.Round(int.Parse(txtMicQ.Text) * (numMicClass3.Value + 100) / 100).ToString();
			}
			catch (FormatException) { }
		}

		/// <summary>
		/// Clicked directly, or sent as the second step of WriteAll. It reads only checkboxes,
		/// radios and numeric controls, so it does not throw on empty text boxes.
		/// </summary>
		private void cmdWriteConfig_Click(object sender, EventArgs e)
		{
			string cmdStr = BuildConfigString();

			SendCs3Command(cmdStr);
		}

		/// <summary>
		/// Builds SetPara1 for the current profile. Active-dependent flags are sent only for active
		/// channels. AddToSum and ForMaxTeach are sent even when the axis is inactive.
		/// </summary>
		private string BuildConfigString()
		{
			var sFlags = (ChannelFlags)0;
			if (chkSumActive.Checked)
			{
				sFlags |= ChannelFlags.Active;
				if (chkSumAndMic.Checked) sFlags |= ChannelFlags.AndMic;
				if (chkSumAndVib.Checked) sFlags |= ChannelFlags.AndVib;
				if (radSumMaxTeach.Checked) sFlags |= ChannelFlags.MaxTeach;
			}

			var xFlags = (ChannelFlags)0;
			if (chkXActive.Checked)
			{
				xFlags |= ChannelFlags.Active;
				if (chkXAndMic.Checked) xFlags |= ChannelFlags.AndMic;
				if (chkXAndVib.Checked) xFlags |= ChannelFlags.AndVib;
				if (radXMaxTeach.Checked) xFlags |= ChannelFlags.MaxTeach;
			}
			if (chkAddXToSum.Checked) xFlags |= ChannelFlags.AddToSum;
			if (chkAddXToMax.Checked) xFlags |= ChannelFlags.ForMaxTeach;

			var yFlags = (ChannelFlags)0;
			if (chkYActive.Checked)
			{
				yFlags |= ChannelFlags.Active;
				if (chkYAndMic.Checked) yFlags |= ChannelFlags.AndMic;
				if (chkYAndVib.Checked) yFlags |= ChannelFlags.AndVib;
				if (radYMaxTeach.Checked) yFlags |= ChannelFlags.MaxTeach;
			}
			if (chkAddYToSum.Checked) yFlags |= ChannelFlags.AddToSum;
			if (chkAddYToMax.Checked) yFlags |= ChannelFlags.ForMaxTeach;

			var zFlags = (ChannelFlags)0;
			if (chkZActive.Checked)
			{
				zFlags |= ChannelFlags.Active;
				if (chkZAndMic.Checked) zFlags |= ChannelFlags.AndMic;
				if (chkZAndVib.Checked) zFlags |= ChannelFlags.AndVib;
				if (radZMaxTeach.Checked) zFlags |= ChannelFlags.MaxTeach;
			}
			if (chkAddZToSum.Checked) zFlags |= ChannelFlags.AddToSum;
			if (chkAddZToMax.Checked) zFlags |= ChannelFlags.ForMaxTeach;

			var mFlags = (ChannelFlags)0;
			// Any channel ANDed with Mic sends Mic as Active|AndMic and ignores Mic's own Vib
			// box. Mic's AndVib box forces Vib on like the channels' boxes, as the view shows.
			if (chkSumAndMic.Checked || chkXAndMic.Checked || chkYAndMic.Checked || chkZAndMic.Checked)
			{
				mFlags |= ChannelFlags.Active | ChannelFlags.AndMic;
			}
			else if (chkMicActive.Checked)
			{
				mFlags |= ChannelFlags.Active;
				if (chkMicAndVib.Checked) mFlags |= ChannelFlags.AndVib;
			}

			var vFlags = (ChannelFlags)0;
			if (chkSumAndVib.Checked || chkXAndVib.Checked || chkYAndVib.Checked || chkZAndVib.Checked || chkMicAndVib.Checked)
			{
				vFlags |= ChannelFlags.Active | ChannelFlags.AndVib;
			}
			else if (chkVibActive.Checked)
			{
				vFlags |= ChannelFlags.Active;
			}

			// Stays 0 if no radio of the group is checked. The designer starts each group on class
			// 1.
			int crashFromS = 0;
			if (radSCrashFromClass1.Checked) crashFromS = 1;
			else if (radSCrashFromClass2.Checked) crashFromS = 2;
			else if (radSCrashFromClass3.Checked) crashFromS = 3;

			int crashFromX = 0;
			if (radXCrashFromClass1.Checked) crashFromX = 1;
			else if (radXCrashFromClass2.Checked) crashFromX = 2;
			else if (radXCrashFromClass3.Checked) crashFromX = 3;

			int crashFromY = 0;
			if (radYCrashFromClass1.Checked) crashFromY = 1;
			else if (radYCrashFromClass2.Checked) crashFromY = 2;
			else if (radYCrashFromClass3.Checked) crashFromY = 3;

			int crashFromZ = 0;
			if (radZCrashFromClass1.Checked) crashFromZ = 1;
			else if (radZCrashFromClass2.Checked) crashFromZ = 2;
			else if (radZCrashFromClass3.Checked) crashFromZ = 3;

			int crashFromM = 0;
			if (radMicCrashFromClass1.Checked) crashFromM = 1;
			else if (radMicCrashFromClass2.Checked) crashFromM = 2;
			else if (radMicCrashFromClass3.Checked) crashFromM = 3;

			// Flags and crash-from are hex and offsets decimal, so a class of -20 is sent as
			// "-20". The order matches what SetConfigString reads back.
			return string.Format("SetPara1:P:{0};S:{1:X};X:{2:X};Y:{3:X};Z:{4:X};M:{5:X};V:{6:X};" +
				"C1:{7}|{8}|{9}|{10}|{11};" +
				"C2:{12}|{13}|{14}|{15}|{16};" +
				"C3:{17}|{18}|{19}|{20}|{21};" +
				"CO:{22:X}|{23:X}|{24:X}|{25:X}|{26:X};",
				currentProfileNumber,
				(byte)sFlags, (byte)xFlags, (byte)yFlags, (byte)zFlags, (byte)mFlags, (byte)vFlags,
				(int)numSClass1.Value, (int)numXClass1.Value, (int)numYClass1.Value, (int)numZClass1.Value, (int)numMicClass1.Value,
				(int)numSClass2.Value, (int)numXClass2.Value, (int)numYClass2.Value, (int)numZClass2.Value, (int)numMicClass2.Value,
				(int)numSClass3.Value, (int)numXClass3.Value, (int)numYClass3.Value, (int)numZClass3.Value, (int)numMicClass3.Value,
				crashFromS, crashFromX, crashFromY, crashFromZ, crashFromM
			);
		}

		private void cmdTeachOn_Click(object sender, EventArgs e)
		{
			// Teach commands target currentProfileNumber, not the value currently shown in
			// numProfile.
			string cmdStr = string.Format("Teach:V:1;P:{0};", currentProfileNumber);

			SendCs3Command(cmdStr);
		}

		private void cmdTeachOff_Click(object sender, EventArgs e)
		{
			// Only with the checkbox set does the OK reply show a message and re-read the info.
			// Otherwise the step is left as it was.
			if (chkAutoSaveAfterTeachOff.Checked)
			{
				currentScript = RunningScript.TeachOff;
			}

			string cmdStr = string.Format("Teach:V:0;P:{0};", currentProfileNumber);

			SendCs3Command(cmdStr);
		}

		private void cmdSave_Click(object sender, EventArgs e)
		{
			var result = saveFileDialog1.ShowDialog();
			if (result == DialogResult.OK)
			{
				var file = saveFileDialog1.FileName;
				// cmdLoad reads these five lines back by position, so the order here and there
				// must match. Boxes that hold no number yet, as before any read, save nothing.
				string[] profile;
				try
				{
					profile = new string[]
					{
						BuildModuleInfoString(),
						BuildGetInfoString(),
						BuildTeachText(),
						BuildConfigString(),
						BuildProfileString()
					};
				}
				catch (FormatException ex)
				{
					MessageBox.Show(Properties.Resources.Error + ": " + ex.Message);
					return;
				}

				// An existing file is overwritten.
				File.WriteAllLines(file, profile);

				MessageBox.Show("Profile saved.");
			}
		}

		/// <summary>
		/// The format indices put TT at {3} and BT at {4}, matching the argument order below. Every
		/// parsed box must hold a number first, otherwise int.Parse throws. The module time is
		/// parsed with the current culture, the same culture that wrote it.
		/// LMS is written as the square that the device sends and SetGetInfoResponse reads.
		/// </summary>
		private string BuildGetInfoString()
		{
			// For example txtSumLastMax "20" is written as LMS:190 (400), and txtTeachdauer
			// "00:01:00" as TT:3C.
			return string.Format("P:{0};PM:{1};TIM:{2:X};BT:{4:X};TT:{3:X};LMS:{5:X};LMX:{6:X};LMY:{7:X};LMZ:{8:X};LMM:{9:X};LMV:{10:X};ERR:{11:X};",
				currentProfileNumber,
				maxProfileCount, 
				(int)(DateTime.Parse(txtModuleTime.Text) - new DateTime(2000, 1, 1)).TotalSeconds, 
				(int)TimeSpan.Parse(txtTeachdauer.Text).TotalSeconds,
				(int)TimeSpan.Parse(txtBetriebsstunden.Text).TotalSeconds,
				(int)Math.Pow(int.Parse(txtSumLastMax.Text), 2), int.Parse(txtXLastMax.Text), int.Parse(txtYLastMax.Text), int.Parse(txtZLastMax.Text), int.Parse(txtMicLastMax.Text), int.Parse(txtVibLastMax.Text), int.Parse(txtFehlercode.Text)
			);
		}

		private string BuildModuleInfoString()
		{
			// Restores the prefix that SetModuleInfo strips, so the saved line loads back
			// unchanged.
			return "//" + txtModuleInfo.Text;
		}

		private string BuildTeachText()
		{
			// Separators are replaced so the text survives the ';' and ':' splitting in
			// SetTeachText. The box itself is rewritten, so the user sees the replaced text.
			txtTeachBeschreibung.Text = txtTeachBeschreibung.Text.Replace(';', '_');
			txtTeachBeschreibung.Text = txtTeachBeschreibung.Text.Replace(':', '_');
			txtTeachBeschreibung.Text = txtTeachBeschreibung.Text.Replace(' ', '_');

			// The text is sent with a "\0" before the closing ';'.
			return string.Format("SetText:P:{0};TEXT:{1}\0;", currentProfileNumber, txtTeachBeschreibung.Text);
		}

		private void cmdLoad_Click(object sender, EventArgs e)
		{
			var result = openFileDialog1.ShowDialog();
			if (result == DialogResult.OK)
			{
				string[] savedProfile = File.ReadAllLines(openFileDialog1.FileName);
				// A file must hold exactly five lines in save order. A malformed line makes its
				// parser throw, and controls filled by earlier lines stay changed.
				if (savedProfile.Length == 5)
				{
					SetModuleInfo(savedProfile[0]);
					// The saved P also sets currentProfileNumber, so later writes go to the loaded
					// profile.
					SetGetInfoResponse(savedProfile[1]);
					SetTeachText(savedProfile[2]);
					SetConfigString(savedProfile[3]);
					SetProfileString(savedProfile[4]);
					UpdateView(this, null);
					MessageBox.Show("Einstellungen geladen");
				}
				else
				{
					MessageBox.Show("Falsches Profil-Format");
				}

			}
		}

		private void cmdReadInfo_Click(object sender, EventArgs e)
		{
			// With the hybrid box checked, the read runs module address, then clock, then GetInfo,
			// then ReadProfil. Without it, it starts at GetInfo.
			if (chkHybridPresent.Checked)
			{
				currentScript = RunningScript.ReadModuleAddressBeforeRead;
				CommandSender.Send(HybridProtocol.BuildGetModuleAddressCommand(), true);
			}
			else
			{
				currentScript = RunningScript.ReadProfile;
				SendGetInfo();
			}
		}

		/// <summary>
		/// Clicked directly, or sent as the last step of WriteAll. A box that holds no number is
		/// reported and nothing is sent.
		/// </summary>
		private void cmdWriteTeach_Click(object sender, EventArgs e)
		{
			try
			{
				string cmdStr = BuildProfileString();

				SendCs3Command(cmdStr);
			}
			catch (FormatException)
			{
				MessageBox.Show(Properties.Resources.FormatError_Integer);
			}
		}

		/// <summary>
		/// All fourteen text boxes must parse as decimal integers, otherwise FormatException
		/// propagates to the caller.
		/// </summary>
		private string BuildProfileString()
		{
			var para2 = new Cs3Para2()
			{
				XQ = int.Parse(txtXQ.Text),
				YQ = int.Parse(txtYQ.Text),
				ZQ = int.Parse(txtZQ.Text),
				MicQ = int.Parse(txtMicQ.Text),
				MaxXYZ = int.Parse(txtMaxXYZ.Text),
				MaxXY = int.Parse(txtMaxXY.Text),
				MaxXZ = int.Parse(txtMaxXZ.Text),
				MaxYZ = int.Parse(txtMaxYZ.Text),
				MicGain = int.Parse(txtMicGain.Text),
				Einbaulage = int.Parse(txtEinbaulage.Text),
				Betriebsmodus = int.Parse(txtBetriebsmodus.Text),
				SystemDelayTime = int.Parse(txtSystemDelayTime.Text),
				EventTimeoutValue = int.Parse(txtEventTimeoutValue.Text),
				EventTimeReadyDelay = int.Parse(txtEventTimeReadyDelay.Text)
			};

			return para2.CreateString(currentProfileNumber);
		}

		private void cmdSaveToFlash_Click(object sender, EventArgs e)
		{
			var result = MessageBox.Show(Properties.Resources.SaveDataPermanentlyInModule, 
				Properties.Resources.Confirmation, 
				MessageBoxButtons.YesNo);
			if (result == DialogResult.Yes)
			{
				// Waiting for a response makes both OK and Err replies show a message box.
				currentScript = RunningScript.WaitingForResponse;
				SendCs3Command("SaveData;");
			}
		}

		private void cmdReadLog_Click(object sender, EventArgs e)
		{
			currentScript = RunningScript.ReadLog;

			// Clearing the columns as well lets the first entry of this read rebuild the header.
			lstLogEntries.Items.Clear();
			lstLogEntries.Columns.Clear();

			DateTime from = dateReadLogFrom.Value;
			DateTime to = dateReadLogTo.Value;
			int maxEntries = (int)numLogEntryCount.Value;

			// ':' in the date format follows the culture's time separator. For example 2000-01-01
			// is sent as "00:00:00-01.01.2000".
			string cmdStr = string.Format("ReadLog:Cmd:RUNX;Max:{0};From:{1:HH:mm:ss-dd.MM.yyyy};To:{2:HH:mm:ss-dd.MM.yyyy};", maxEntries, from, to);

			// The first answer starts the N:-entry paging in ParseLogEntry.
			SendCs3Command(cmdStr);
		}

		private void cmdSendText_Click(object sender, EventArgs e)
		{
			string cmdStr = BuildTeachText();
			SendCs3Command(cmdStr);
		}

		void SendCs3Command(string commandStr)
		{
			// Every text command is wrapped as an If command to the Cs3 endpoint at the sender's
			// current module address.
			CommandSender.Send(Cs3Protocol.CreateIfCommand(CommandSender.ModuleAddress, 
				IfEndpoints.Cs3, 
				(byte)ASICommand.BeschreibungsString, 
				commandStr), 
				true);
		}

		private void cmdSetProfile_Click(object sender, EventArgs e)
		{
			// The profile number changes before the module answers, so it stays changed even after
			// an Err reply.
			currentProfileNumber = (int)numProfile.Value;
			currentScript = RunningScript.WaitingForResponse;
			string cmdStr = string.Format("SetProfil:P:{0};", currentProfileNumber);
			SendCs3Command(cmdStr);
		}

		private void cmdWriteAll_Click(object sender, EventArgs e)
		{
			// The first step, SetText, is sent at once, and each OK then triggers the next step in
			// PacketReceived.
			currentScript = RunningScript.WriteAll1;
			cmdSendText_Click(this, new EventArgs());
		}

		private void CrashConfigForm_FormClosing(object sender, FormClosingEventArgs e)
		{
			// Cancelling the close keeps this instance and its fields alive, so the owner can Show
			// it again.
			e.Cancel = true;
			Hide();
		}

		private void cmdDeleteLog_Click(object sender, EventArgs e)
		{
			var result = MessageBox.Show(Properties.Resources.EraseCrashLogQuestion, 
				Properties.Resources.Confirmation,
				MessageBoxButtons.YesNo);
			if (result == DialogResult.Yes)
			{
				currentScript = RunningScript.WaitingForResponse;
				// Confirmed first, because the module's log is erased.
				SendCs3Command("ClrLogBook;");
			}
		}

		private void cmdSwitchFromTo_Click(object sender, EventArgs e)
		{
			DateTime tempDate = dateReadLogFrom.Value;

			dateReadLogFrom.Value = dateReadLogTo.Value;
			dateReadLogTo.Value = tempDate;
		}

		private void cmdRefreshInfo_Click(object sender, EventArgs e)
		{
			// No step is set, so the reply is handled only by its prefix.
			SendCs3Command("GetModulData;");
		}

		private void cmdClearLogEntries_Click(object sender, EventArgs e)
		{
			// Only the rows are removed. The columns stay, so rows added outside a log read still
			// fill the old headers.
			lstLogEntries.Items.Clear();
		}

		private void cmdSaveLogToFile_Click(object sender, EventArgs e)
		{
			saveFileDialogLogEntries.DefaultExt = ".csv";
			saveFileDialogLogEntries.Filter = ".csv File|*.csv";

			if (saveFileDialogLogEntries.ShowDialog() == DialogResult.OK)
			{
				using (var stream = new StreamWriter(saveFileDialogLogEntries.OpenFile()))
				{
					var headerStrings = new List<string>();
					foreach (ColumnHeader header in lstLogEntries.Columns)
						headerStrings.Add(header.Text);
					// The header and each row are joined with ';'. Rows keep their ListView order,
					// starting with the date.
					stream.WriteLine(string.Join(";", headerStrings.ToArray()));

					foreach (ListViewItem item in lstLogEntries.Items)
					{
						var subItemStrings = new List<string>();
						foreach (ListViewItem.ListViewSubItem subItem in item.SubItems)
								subItemStrings.Add(subItem.Text);

						stream.WriteLine(string.Join(";", subItemStrings.ToArray()));
					}
				}

				MessageBox.Show(Properties.Resources.SavedLogEntriesToFile);
			}
		}

		protected override void Dispose(bool disposing)
		{
			// Releases the designer components container together with the form.
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Builds and lays out the controls. Checkboxes, class offsets and Q boxes are wired to
		/// UpdateView, and the Q boxes update on Leave rather than on each keystroke. Defaults are
		/// the I-teach and class-1 radios, profile 1 within 1 to 10, 10 log entries within 1 to
		/// 1000, and a log range from 2000 to 2099.
		/// </summary>
		private void InitializeComponent()
		{
			var resources = new ComponentResourceManager(typeof(CrashConfigForm));
			chkSumActive = new CheckBox();
			chkXActive = new CheckBox();
			chkYActive = new CheckBox();
			chkZActive = new CheckBox();
			chkMicActive = new CheckBox();
			chkVibActive = new CheckBox();
			radSumITeach = new RadioButton();
			radSumMaxTeach = new RadioButton();
			chkSumAndMic = new CheckBox();
			chkSumAndVib = new CheckBox();
			numSClass3 = new NumericUpDown();
			numSClass2 = new NumericUpDown();
			numSClass1 = new NumericUpDown();
			radSCrashFromClass3 = new RadioButton();
			radSCrashFromClass1 = new RadioButton();
			radSCrashFromClass2 = new RadioButton();
			cmdReadConfig = new Button();
			cmdTeachOn = new Button();
			cmdTeachOff = new Button();
			button5 = new Button();
			grpSum = new GroupBox();
			label1 = new Label();
			chkAddZToSum = new CheckBox();
			chkAddYToSum = new CheckBox();
			chkAddXToSum = new CheckBox();
			grpX = new GroupBox();
			chkXAndMic = new CheckBox();
			chkXAndVib = new CheckBox();
			radXITeach = new RadioButton();
			radXMaxTeach = new RadioButton();
			grpY = new GroupBox();
			chkYAndMic = new CheckBox();
			chkYAndVib = new CheckBox();
			radYITeach = new RadioButton();
			radYMaxTeach = new RadioButton();
			grpZ = new GroupBox();
			chkZAndMic = new CheckBox();
			chkZAndVib = new CheckBox();
			radZITeach = new RadioButton();
			radZMaxTeach = new RadioButton();
			grpMic = new GroupBox();
			chkMicAndVib = new CheckBox();
			grpMaxSuchenIn = new GroupBox();
			chkAddXToMax = new CheckBox();
			chkAddYToMax = new CheckBox();
			chkAddZToMax = new CheckBox();
			tabControl1 = new TabControl();
			tabPage1 = new TabPage();
			label47 = new Label();
			pictureBox2 = new PictureBox();
			label5 = new Label();
			groupBox8 = new GroupBox();
			label4 = new Label();
			radZCrashFromClass1 = new RadioButton();
			numZClass2 = new NumericUpDown();
			radZCrashFromClass2 = new RadioButton();
			numZClass1 = new NumericUpDown();
			numZClass3 = new NumericUpDown();
			radZCrashFromClass3 = new RadioButton();
			groupBox6 = new GroupBox();
			label45 = new Label();
			numMicClass1 = new NumericUpDown();
			radMicCrashFromClass1 = new RadioButton();
			numMicClass3 = new NumericUpDown();
			radMicCrashFromClass2 = new RadioButton();
			numMicClass2 = new NumericUpDown();
			radMicCrashFromClass3 = new RadioButton();
			groupBox7 = new GroupBox();
			label3 = new Label();
			numYClass2 = new NumericUpDown();
			radYCrashFromClass1 = new RadioButton();
			numYClass1 = new NumericUpDown();
			radYCrashFromClass2 = new RadioButton();
			radYCrashFromClass3 = new RadioButton();
			numYClass3 = new NumericUpDown();
			groupBox5 = new GroupBox();
			label2 = new Label();
			numXClass1 = new NumericUpDown();
			radXCrashFromClass1 = new RadioButton();
			numXClass2 = new NumericUpDown();
			radXCrashFromClass2 = new RadioButton();
			radXCrashFromClass3 = new RadioButton();
			numXClass3 = new NumericUpDown();
			groupBox1 = new GroupBox();
			label44 = new Label();
			label43 = new Label();
			label42 = new Label();
			label41 = new Label();
			cmdWriteConfig = new Button();
			groupBox2 = new GroupBox();
			lblMicS3 = new Label();
			lblMicS2 = new Label();
			lblMicS1 = new Label();
			lblMicQ = new Label();
			label35 = new Label();
			lblZS3 = new Label();
			lblZS2 = new Label();
			lblZS1 = new Label();
			lblZQ = new Label();
			lblYS3 = new Label();
			lblYS2 = new Label();
			lblYS1 = new Label();
			lblYQ = new Label();
			lblXS3 = new Label();
			lblXS2 = new Label();
			lblXS1 = new Label();
			lblXQ = new Label();
			lblSumS3 = new Label();
			lblSumS2 = new Label();
			lblSumS1 = new Label();
			lblSumQ = new Label();
			label31 = new Label();
			label30 = new Label();
			label29 = new Label();
			label28 = new Label();
			label27 = new Label();
			label26 = new Label();
			label25 = new Label();
			lblSelectedSum = new Label();
			tabPage2 = new TabPage();
			label48 = new Label();
			pictureBox3 = new PictureBox();
			cmdSendText = new Button();
			chkAutoSaveAfterTeachOff = new CheckBox();
			cmdWriteTeach = new Button();
			groupBox3 = new GroupBox();
			txtVibLastMax = new TextBox();
			label6 = new Label();
			txtEventTimeReadyDelay = new TextBox();
			txtEventTimeoutValue = new TextBox();
			label37 = new Label();
			label36 = new Label();
			txtSystemDelayTime = new TextBox();
			label34 = new Label();
			txtBetriebsmodus = new TextBox();
			label33 = new Label();
			txtEinbaulage = new TextBox();
			label32 = new Label();
			label23 = new Label();
			label22 = new Label();
			label21 = new Label();
			label14 = new Label();
			label20 = new Label();
			txtMicGain = new TextBox();
			txtTeachdauer = new TextBox();
			label19 = new Label();
			txtMicLastMax = new TextBox();
			txtMicQ = new TextBox();
			label18 = new Label();
			txtMaxYZ = new TextBox();
			txtZLastMax = new TextBox();
			txtZQ = new TextBox();
			label17 = new Label();
			txtMaxXZ = new TextBox();
			txtYLastMax = new TextBox();
			txtYQ = new TextBox();
			label16 = new Label();
			txtMaxXY = new TextBox();
			txtXLastMax = new TextBox();
			txtXQ = new TextBox();
			label15 = new Label();
			txtMaxXYZ = new TextBox();
			txtSumLastMax = new TextBox();
			txtSumQ = new TextBox();
			label13 = new Label();
			label12 = new Label();
			label10 = new Label();
			label11 = new Label();
			lblTeachStatus = new Label();
			label8 = new Label();
			txtTeachBeschreibung = new TextBox();
			tabPage3 = new TabPage();
			cmdSaveLogToFile = new Button();
			cmdClearLogEntries = new Button();
			chkParseExternalReadLogResponses = new CheckBox();
			cmdSwitchFromTo = new Button();
			dateReadLogTo = new DateTimePicker();
			dateReadLogFrom = new DateTimePicker();
			cmdDeleteLog = new Button();
			lstLogEntries = new ListView();
			numLogEntryCount = new NumericUpDown();
			label9 = new Label();
			cmdReadLog = new Button();
			cmdLoad = new Button();
			cmdSave = new Button();
			txtModuleInfo = new TextBox();
			label7 = new Label();
			cmdSaveToFlash = new Button();
			numProfile = new NumericUpDown();
			label24 = new Label();
			cmdSetProfile = new Button();
			saveFileDialog1 = new SaveFileDialog();
			openFileDialog1 = new OpenFileDialog();
			cmdWriteAll = new Button();
			groupBox4 = new GroupBox();
			cmdRefreshInfo = new Button();
			txtHybridTime = new TextBox();
			label49 = new Label();
			txtModuleTime = new TextBox();
			label40 = new Label();
			txtFehlercode = new TextBox();
			label39 = new Label();
			txtBetriebsstunden = new TextBox();
			label38 = new Label();
			pictureBox1 = new PictureBox();
			label46 = new Label();
			chkHybridPresent = new CheckBox();
			saveFileDialogLogEntries = new SaveFileDialog();
			((ISupportInitialize)numSClass3).BeginInit();
			((ISupportInitialize)numSClass2).BeginInit();
			((ISupportInitialize)numSClass1).BeginInit();
			grpSum.SuspendLayout();
			grpX.SuspendLayout();
			grpY.SuspendLayout();
			grpZ.SuspendLayout();
			grpMic.SuspendLayout();
			grpMaxSuchenIn.SuspendLayout();
			tabControl1.SuspendLayout();
			tabPage1.SuspendLayout();
			((ISupportInitialize)pictureBox2).BeginInit();
			groupBox8.SuspendLayout();
			((ISupportInitialize)numZClass2).BeginInit();
			((ISupportInitialize)numZClass1).BeginInit();
			((ISupportInitialize)numZClass3).BeginInit();
			groupBox6.SuspendLayout();
			((ISupportInitialize)numMicClass1).BeginInit();
			((ISupportInitialize)numMicClass3).BeginInit();
			((ISupportInitialize)numMicClass2).BeginInit();
			groupBox7.SuspendLayout();
			((ISupportInitialize)numYClass2).BeginInit();
			((ISupportInitialize)numYClass1).BeginInit();
			((ISupportInitialize)numYClass3).BeginInit();
			groupBox5.SuspendLayout();
			((ISupportInitialize)numXClass1).BeginInit();
			((ISupportInitialize)numXClass2).BeginInit();
			((ISupportInitialize)numXClass3).BeginInit();
			groupBox1.SuspendLayout();
			groupBox2.SuspendLayout();
			tabPage2.SuspendLayout();
			((ISupportInitialize)pictureBox3).BeginInit();
			groupBox3.SuspendLayout();
			tabPage3.SuspendLayout();
			((ISupportInitialize)numLogEntryCount).BeginInit();
			((ISupportInitialize)numProfile).BeginInit();
			groupBox4.SuspendLayout();
			((ISupportInitialize)pictureBox1).BeginInit();
			SuspendLayout();

			// chkSumActive
			resources.ApplyResources(chkSumActive, "chkSumActive");
			chkSumActive.Name = "chkSumActive";
			chkSumActive.UseVisualStyleBackColor = true;
			chkSumActive.CheckedChanged += UpdateView;
			// chkXActive
			resources.ApplyResources(chkXActive, "chkXActive");
			chkXActive.Name = "chkXActive";
			chkXActive.UseVisualStyleBackColor = true;
			chkXActive.CheckedChanged += UpdateView;
			// chkYActive
			resources.ApplyResources(chkYActive, "chkYActive");
			chkYActive.Name = "chkYActive";
			chkYActive.UseVisualStyleBackColor = true;
			chkYActive.CheckedChanged += UpdateView;
			// chkZActive
			resources.ApplyResources(chkZActive, "chkZActive");
			chkZActive.Name = "chkZActive";
			chkZActive.UseVisualStyleBackColor = true;
			chkZActive.CheckedChanged += UpdateView;
			// chkMicActive
			resources.ApplyResources(chkMicActive, "chkMicActive");
			chkMicActive.Name = "chkMicActive";
			chkMicActive.UseVisualStyleBackColor = true;
			chkMicActive.CheckedChanged += UpdateView;
			// chkVibActive
			resources.ApplyResources(chkVibActive, "chkVibActive");
			chkVibActive.Name = "chkVibActive";
			chkVibActive.UseVisualStyleBackColor = true;
			// radSumITeach
			resources.ApplyResources(radSumITeach, "radSumITeach");
			radSumITeach.Checked = true;
			radSumITeach.Name = "radSumITeach";
			radSumITeach.TabStop = true;
			radSumITeach.UseVisualStyleBackColor = true;
			// radSumMaxTeach
			resources.ApplyResources(radSumMaxTeach, "radSumMaxTeach");
			radSumMaxTeach.Name = "radSumMaxTeach";
			radSumMaxTeach.UseVisualStyleBackColor = true;
			// chkSumAndMic
			resources.ApplyResources(chkSumAndMic, "chkSumAndMic");
			chkSumAndMic.Name = "chkSumAndMic";
			chkSumAndMic.UseVisualStyleBackColor = true;
			chkSumAndMic.CheckedChanged += UpdateView;
			// chkSumAndVib
			resources.ApplyResources(chkSumAndVib, "chkSumAndVib");
			chkSumAndVib.Name = "chkSumAndVib";
			chkSumAndVib.UseVisualStyleBackColor = true;
			chkSumAndVib.CheckedChanged += UpdateView;
			// numSClass3
			resources.ApplyResources(numSClass3, "numSClass3");
			numSClass3.Maximum = 9999M;
			numSClass3.Minimum = -100M;
			numSClass3.Name = "numSClass3";
			numSClass3.ValueChanged += UpdateView;
			// numSClass2
			resources.ApplyResources(numSClass2, "numSClass2");
			numSClass2.Maximum = 9999M;
			numSClass2.Minimum = -100M;
			numSClass2.Name = "numSClass2";
			numSClass2.ValueChanged += UpdateView;
			// numSClass1
			resources.ApplyResources(numSClass1, "numSClass1");
			numSClass1.Maximum = 9999M;
			numSClass1.Minimum = -100M;
			numSClass1.Name = "numSClass1";
			numSClass1.ValueChanged += UpdateView;
			// radSCrashFromClass3
			resources.ApplyResources(radSCrashFromClass3, "radSCrashFromClass3");
			radSCrashFromClass3.Name = "radSCrashFromClass3";
			radSCrashFromClass3.UseVisualStyleBackColor = true;
			// radSCrashFromClass1
			resources.ApplyResources(radSCrashFromClass1, "radSCrashFromClass1");
			radSCrashFromClass1.Checked = true;
			radSCrashFromClass1.Name = "radSCrashFromClass1";
			radSCrashFromClass1.TabStop = true;
			radSCrashFromClass1.UseVisualStyleBackColor = true;
			// radSCrashFromClass2
			resources.ApplyResources(radSCrashFromClass2, "radSCrashFromClass2");
			radSCrashFromClass2.Name = "radSCrashFromClass2";
			radSCrashFromClass2.UseVisualStyleBackColor = true;
			// cmdReadConfig
			resources.ApplyResources(cmdReadConfig, "cmdReadConfig");
			cmdReadConfig.Name = "cmdReadConfig";
			cmdReadConfig.UseVisualStyleBackColor = true;
			cmdReadConfig.Click += cmdReadInfo_Click;
			// cmdTeachOn
			resources.ApplyResources(cmdTeachOn, "cmdTeachOn");
			cmdTeachOn.Name = "cmdTeachOn";
			cmdTeachOn.UseVisualStyleBackColor = true;
			cmdTeachOn.Click += cmdTeachOn_Click;
			// cmdTeachOff
			resources.ApplyResources(cmdTeachOff, "cmdTeachOff");
			cmdTeachOff.Name = "cmdTeachOff";
			cmdTeachOff.UseVisualStyleBackColor = true;
			cmdTeachOff.Click += cmdTeachOff_Click;
			// button5
			resources.ApplyResources(button5, "button5");
			button5.Name = "button5";
			button5.UseVisualStyleBackColor = true;
			// grpSum
			grpSum.Controls.Add(label1);
			grpSum.Controls.Add(chkAddZToSum);
			grpSum.Controls.Add(chkAddYToSum);
			grpSum.Controls.Add(chkAddXToSum);
			grpSum.Controls.Add(chkSumAndMic);
			grpSum.Controls.Add(chkSumAndVib);
			grpSum.Controls.Add(radSumITeach);
			grpSum.Controls.Add(radSumMaxTeach);
			resources.ApplyResources(grpSum, "grpSum");
			grpSum.Name = "grpSum";
			grpSum.TabStop = false;
			// label1
			resources.ApplyResources(label1, "label1");
			label1.Name = "label1";
			// chkAddZToSum
			resources.ApplyResources(chkAddZToSum, "chkAddZToSum");
			chkAddZToSum.Name = "chkAddZToSum";
			chkAddZToSum.Tag = "";
			chkAddZToSum.UseVisualStyleBackColor = true;
			chkAddZToSum.CheckedChanged += UpdateView;
			// chkAddYToSum
			resources.ApplyResources(chkAddYToSum, "chkAddYToSum");
			chkAddYToSum.Name = "chkAddYToSum";
			chkAddYToSum.Tag = "";
			chkAddYToSum.UseVisualStyleBackColor = true;
			chkAddYToSum.CheckedChanged += UpdateView;
			// chkAddXToSum
			resources.ApplyResources(chkAddXToSum, "chkAddXToSum");
			chkAddXToSum.Name = "chkAddXToSum";
			chkAddXToSum.Tag = "";
			chkAddXToSum.UseVisualStyleBackColor = true;
			chkAddXToSum.CheckedChanged += UpdateView;
			// grpX
			grpX.Controls.Add(chkXAndMic);
			grpX.Controls.Add(chkXAndVib);
			grpX.Controls.Add(radXITeach);
			grpX.Controls.Add(radXMaxTeach);
			resources.ApplyResources(grpX, "grpX");
			grpX.Name = "grpX";
			grpX.TabStop = false;
			// chkXAndMic
			resources.ApplyResources(chkXAndMic, "chkXAndMic");
			chkXAndMic.Name = "chkXAndMic";
			chkXAndMic.UseVisualStyleBackColor = true;
			chkXAndMic.CheckedChanged += UpdateView;
			// chkXAndVib
			resources.ApplyResources(chkXAndVib, "chkXAndVib");
			chkXAndVib.Name = "chkXAndVib";
			chkXAndVib.UseVisualStyleBackColor = true;
			chkXAndVib.CheckedChanged += UpdateView;
			// radXITeach
			resources.ApplyResources(radXITeach, "radXITeach");
			radXITeach.Checked = true;
			radXITeach.Name = "radXITeach";
			radXITeach.TabStop = true;
			radXITeach.UseVisualStyleBackColor = true;
			// radXMaxTeach
			resources.ApplyResources(radXMaxTeach, "radXMaxTeach");
			radXMaxTeach.Name = "radXMaxTeach";
			radXMaxTeach.UseVisualStyleBackColor = true;
			// grpY
			grpY.Controls.Add(chkYAndMic);
			grpY.Controls.Add(chkYAndVib);
			grpY.Controls.Add(radYITeach);
			grpY.Controls.Add(radYMaxTeach);
			resources.ApplyResources(grpY, "grpY");
			grpY.Name = "grpY";
			grpY.TabStop = false;
			// chkYAndMic
			resources.ApplyResources(chkYAndMic, "chkYAndMic");
			chkYAndMic.Name = "chkYAndMic";
			chkYAndMic.UseVisualStyleBackColor = true;
			chkYAndMic.CheckedChanged += UpdateView;
			// chkYAndVib
			resources.ApplyResources(chkYAndVib, "chkYAndVib");
			chkYAndVib.Name = "chkYAndVib";
			chkYAndVib.UseVisualStyleBackColor = true;
			chkYAndVib.CheckedChanged += UpdateView;
			// radYITeach
			resources.ApplyResources(radYITeach, "radYITeach");
			radYITeach.Checked = true;
			radYITeach.Name = "radYITeach";
			radYITeach.TabStop = true;
			radYITeach.UseVisualStyleBackColor = true;
			// radYMaxTeach
			resources.ApplyResources(radYMaxTeach, "radYMaxTeach");
			radYMaxTeach.Name = "radYMaxTeach";
			radYMaxTeach.UseVisualStyleBackColor = true;
			// grpZ
			grpZ.Controls.Add(chkZAndMic);
			grpZ.Controls.Add(chkZAndVib);
			grpZ.Controls.Add(radZITeach);
			grpZ.Controls.Add(radZMaxTeach);
			resources.ApplyResources(grpZ, "grpZ");
			grpZ.Name = "grpZ";
			grpZ.TabStop = false;
			// chkZAndMic
			resources.ApplyResources(chkZAndMic, "chkZAndMic");
			chkZAndMic.Name = "chkZAndMic";
			chkZAndMic.UseVisualStyleBackColor = true;
			chkZAndMic.CheckedChanged += UpdateView;
			// chkZAndVib
			resources.ApplyResources(chkZAndVib, "chkZAndVib");
			chkZAndVib.Name = "chkZAndVib";
			chkZAndVib.UseVisualStyleBackColor = true;
			chkZAndVib.CheckedChanged += UpdateView;
			// radZITeach
			resources.ApplyResources(radZITeach, "radZITeach");
			radZITeach.Checked = true;
			radZITeach.Name = "radZITeach";
			radZITeach.TabStop = true;
			radZITeach.UseVisualStyleBackColor = true;
			// radZMaxTeach
			resources.ApplyResources(radZMaxTeach, "radZMaxTeach");
			radZMaxTeach.Name = "radZMaxTeach";
			radZMaxTeach.UseVisualStyleBackColor = true;
			// grpMic
			grpMic.Controls.Add(chkMicAndVib);
			resources.ApplyResources(grpMic, "grpMic");
			grpMic.Name = "grpMic";
			grpMic.TabStop = false;
			// chkMicAndVib
			resources.ApplyResources(chkMicAndVib, "chkMicAndVib");
			chkMicAndVib.Name = "chkMicAndVib";
			chkMicAndVib.UseVisualStyleBackColor = true;
			chkMicAndVib.CheckedChanged += UpdateView;
			// grpMaxSuchenIn
			grpMaxSuchenIn.Controls.Add(chkAddXToMax);
			grpMaxSuchenIn.Controls.Add(chkAddYToMax);
			grpMaxSuchenIn.Controls.Add(chkAddZToMax);
			resources.ApplyResources(grpMaxSuchenIn, "grpMaxSuchenIn");
			grpMaxSuchenIn.Name = "grpMaxSuchenIn";
			grpMaxSuchenIn.TabStop = false;
			// chkAddXToMax
			resources.ApplyResources(chkAddXToMax, "chkAddXToMax");
			chkAddXToMax.Name = "chkAddXToMax";
			chkAddXToMax.Tag = "";
			chkAddXToMax.UseVisualStyleBackColor = true;
			// chkAddYToMax
			resources.ApplyResources(chkAddYToMax, "chkAddYToMax");
			chkAddYToMax.Name = "chkAddYToMax";
			chkAddYToMax.Tag = "";
			chkAddYToMax.UseVisualStyleBackColor = true;
			// chkAddZToMax
			resources.ApplyResources(chkAddZToMax, "chkAddZToMax");
			chkAddZToMax.Name = "chkAddZToMax";
			chkAddZToMax.Tag = "";
			chkAddZToMax.UseVisualStyleBackColor = true;
			// tabControl1
			resources.ApplyResources(tabControl1, "tabControl1");
			tabControl1.Controls.Add(tabPage1);
			tabControl1.Controls.Add(tabPage2);
			tabControl1.Controls.Add(tabPage3);
			tabControl1.Name = "tabControl1";
			tabControl1.SelectedIndex = 0;
			// tabPage1
			tabPage1.Controls.Add(label47);
			tabPage1.Controls.Add(pictureBox2);
			tabPage1.Controls.Add(label5);
			tabPage1.Controls.Add(groupBox8);
			tabPage1.Controls.Add(groupBox6);
			tabPage1.Controls.Add(groupBox7);
			tabPage1.Controls.Add(groupBox5);
			tabPage1.Controls.Add(groupBox1);
			tabPage1.Controls.Add(label43);
			tabPage1.Controls.Add(label42);
			tabPage1.Controls.Add(label41);
			tabPage1.Controls.Add(cmdWriteConfig);
			tabPage1.Controls.Add(groupBox2);
			tabPage1.Controls.Add(grpSum);
			tabPage1.Controls.Add(chkSumActive);
			tabPage1.Controls.Add(grpMaxSuchenIn);
			tabPage1.Controls.Add(chkXActive);
			tabPage1.Controls.Add(grpMic);
			tabPage1.Controls.Add(chkYActive);
			tabPage1.Controls.Add(grpZ);
			tabPage1.Controls.Add(chkZActive);
			tabPage1.Controls.Add(grpY);
			tabPage1.Controls.Add(chkMicActive);
			tabPage1.Controls.Add(grpX);
			tabPage1.Controls.Add(chkVibActive);
			resources.ApplyResources(tabPage1, "tabPage1");
			tabPage1.Name = "tabPage1";
			tabPage1.UseVisualStyleBackColor = true;
			// label47
			resources.ApplyResources(label47, "label47");
			label47.BackColor = Color.Transparent;
			label47.Name = "label47";
			// pictureBox2
			resources.ApplyResources(pictureBox2, "pictureBox2");
			pictureBox2.Name = "pictureBox2";
			pictureBox2.TabStop = false;
			// label5
			resources.ApplyResources(label5, "label5");
			label5.Name = "label5";
			// groupBox8
			groupBox8.Controls.Add(label4);
			groupBox8.Controls.Add(radZCrashFromClass1);
			groupBox8.Controls.Add(numZClass2);
			groupBox8.Controls.Add(radZCrashFromClass2);
			groupBox8.Controls.Add(numZClass1);
			groupBox8.Controls.Add(numZClass3);
			groupBox8.Controls.Add(radZCrashFromClass3);
			resources.ApplyResources(groupBox8, "groupBox8");
			groupBox8.Name = "groupBox8";
			groupBox8.TabStop = false;
			// label4
			resources.ApplyResources(label4, "label4");
			label4.Name = "label4";
			// radZCrashFromClass1
			resources.ApplyResources(radZCrashFromClass1, "radZCrashFromClass1");
			radZCrashFromClass1.Checked = true;
			radZCrashFromClass1.Name = "radZCrashFromClass1";
			radZCrashFromClass1.TabStop = true;
			radZCrashFromClass1.UseVisualStyleBackColor = true;
			// numZClass2
			resources.ApplyResources(numZClass2, "numZClass2");
			numZClass2.Maximum = 9999M;
			numZClass2.Minimum = -100M;
			numZClass2.Name = "numZClass2";
			numZClass2.ValueChanged += UpdateView;
			// radZCrashFromClass2
			resources.ApplyResources(radZCrashFromClass2, "radZCrashFromClass2");
			radZCrashFromClass2.Name = "radZCrashFromClass2";
			radZCrashFromClass2.UseVisualStyleBackColor = true;
			// numZClass1
			resources.ApplyResources(numZClass1, "numZClass1");
			numZClass1.Maximum = 9999M;
			numZClass1.Minimum = -100M;
			numZClass1.Name = "numZClass1";
			numZClass1.ValueChanged += UpdateView;
			// numZClass3
			resources.ApplyResources(numZClass3, "numZClass3");
			numZClass3.Maximum = 9999M;
			numZClass3.Minimum = -100M;
			numZClass3.Name = "numZClass3";
			numZClass3.ValueChanged += UpdateView;
			// radZCrashFromClass3
			resources.ApplyResources(radZCrashFromClass3, "radZCrashFromClass3");
			radZCrashFromClass3.Name = "radZCrashFromClass3";
			radZCrashFromClass3.UseVisualStyleBackColor = true;
			// groupBox6
			groupBox6.Controls.Add(label45);
			groupBox6.Controls.Add(numMicClass1);
			groupBox6.Controls.Add(radMicCrashFromClass1);
			groupBox6.Controls.Add(numMicClass3);
			groupBox6.Controls.Add(radMicCrashFromClass2);
			groupBox6.Controls.Add(numMicClass2);
			groupBox6.Controls.Add(radMicCrashFromClass3);
			resources.ApplyResources(groupBox6, "groupBox6");
			groupBox6.Name = "groupBox6";
			groupBox6.TabStop = false;
			// label45
			resources.ApplyResources(label45, "label45");
			label45.Name = "label45";
			// numMicClass1
			resources.ApplyResources(numMicClass1, "numMicClass1");
			numMicClass1.Maximum = 9999M;
			numMicClass1.Minimum = -100M;
			numMicClass1.Name = "numMicClass1";
			numMicClass1.ValueChanged += UpdateView;
			// radMicCrashFromClass1
			resources.ApplyResources(radMicCrashFromClass1, "radMicCrashFromClass1");
			radMicCrashFromClass1.Checked = true;
			radMicCrashFromClass1.Name = "radMicCrashFromClass1";
			radMicCrashFromClass1.TabStop = true;
			radMicCrashFromClass1.UseVisualStyleBackColor = true;
			// numMicClass3
			resources.ApplyResources(numMicClass3, "numMicClass3");
			numMicClass3.Maximum = 9999M;
			numMicClass3.Minimum = -100M;
			numMicClass3.Name = "numMicClass3";
			numMicClass3.ValueChanged += UpdateView;
			// radMicCrashFromClass2
			resources.ApplyResources(radMicCrashFromClass2, "radMicCrashFromClass2");
			radMicCrashFromClass2.Name = "radMicCrashFromClass2";
			radMicCrashFromClass2.UseVisualStyleBackColor = true;
			// numMicClass2
			resources.ApplyResources(numMicClass2, "numMicClass2");
			numMicClass2.Maximum = 9999M;
			numMicClass2.Minimum = -100M;
			numMicClass2.Name = "numMicClass2";
			numMicClass2.ValueChanged += UpdateView;
			// radMicCrashFromClass3
			resources.ApplyResources(radMicCrashFromClass3, "radMicCrashFromClass3");
			radMicCrashFromClass3.Name = "radMicCrashFromClass3";
			radMicCrashFromClass3.UseVisualStyleBackColor = true;
			// groupBox7
			groupBox7.Controls.Add(label3);
			groupBox7.Controls.Add(numYClass2);
			groupBox7.Controls.Add(radYCrashFromClass1);
			groupBox7.Controls.Add(numYClass1);
			groupBox7.Controls.Add(radYCrashFromClass2);
			groupBox7.Controls.Add(radYCrashFromClass3);
			groupBox7.Controls.Add(numYClass3);
			resources.ApplyResources(groupBox7, "groupBox7");
			groupBox7.Name = "groupBox7";
			groupBox7.TabStop = false;
			// label3
			resources.ApplyResources(label3, "label3");
			label3.Name = "label3";
			// numYClass2
			resources.ApplyResources(numYClass2, "numYClass2");
			numYClass2.Maximum = 9999M;
			numYClass2.Minimum = -100M;
			numYClass2.Name = "numYClass2";
			numYClass2.ValueChanged += UpdateView;
			// radYCrashFromClass1
			resources.ApplyResources(radYCrashFromClass1, "radYCrashFromClass1");
			radYCrashFromClass1.Checked = true;
			radYCrashFromClass1.Name = "radYCrashFromClass1";
			radYCrashFromClass1.TabStop = true;
			radYCrashFromClass1.UseVisualStyleBackColor = true;
			// numYClass1
			resources.ApplyResources(numYClass1, "numYClass1");
			numYClass1.Maximum = 9999M;
			numYClass1.Minimum = -100M;
			numYClass1.Name = "numYClass1";
			numYClass1.ValueChanged += UpdateView;
			// radYCrashFromClass2
			resources.ApplyResources(radYCrashFromClass2, "radYCrashFromClass2");
			radYCrashFromClass2.Name = "radYCrashFromClass2";
			radYCrashFromClass2.UseVisualStyleBackColor = true;
			// radYCrashFromClass3
			resources.ApplyResources(radYCrashFromClass3, "radYCrashFromClass3");
			radYCrashFromClass3.Name = "radYCrashFromClass3";
			radYCrashFromClass3.UseVisualStyleBackColor = true;
			// numYClass3
			resources.ApplyResources(numYClass3, "numYClass3");
			numYClass3.Maximum = 9999M;
			numYClass3.Minimum = -100M;
			numYClass3.Name = "numYClass3";
			numYClass3.ValueChanged += UpdateView;
			// groupBox5
			groupBox5.Controls.Add(label2);
			groupBox5.Controls.Add(numXClass1);
			groupBox5.Controls.Add(radXCrashFromClass1);
			groupBox5.Controls.Add(numXClass2);
			groupBox5.Controls.Add(radXCrashFromClass2);
			groupBox5.Controls.Add(radXCrashFromClass3);
			groupBox5.Controls.Add(numXClass3);
			resources.ApplyResources(groupBox5, "groupBox5");
			groupBox5.Name = "groupBox5";
			groupBox5.TabStop = false;
			// label2
			resources.ApplyResources(label2, "label2");
			label2.Name = "label2";
			// numXClass1
			resources.ApplyResources(numXClass1, "numXClass1");
			numXClass1.Maximum = 9999M;
			numXClass1.Minimum = -100M;
			numXClass1.Name = "numXClass1";
			numXClass1.ValueChanged += UpdateView;
			// radXCrashFromClass1
			resources.ApplyResources(radXCrashFromClass1, "radXCrashFromClass1");
			radXCrashFromClass1.Checked = true;
			radXCrashFromClass1.Name = "radXCrashFromClass1";
			radXCrashFromClass1.TabStop = true;
			radXCrashFromClass1.UseVisualStyleBackColor = true;
			// numXClass2
			resources.ApplyResources(numXClass2, "numXClass2");
			numXClass2.Maximum = 9999M;
			numXClass2.Minimum = -100M;
			numXClass2.Name = "numXClass2";
			numXClass2.ValueChanged += UpdateView;
			// radXCrashFromClass2
			resources.ApplyResources(radXCrashFromClass2, "radXCrashFromClass2");
			radXCrashFromClass2.Name = "radXCrashFromClass2";
			radXCrashFromClass2.UseVisualStyleBackColor = true;
			// radXCrashFromClass3
			resources.ApplyResources(radXCrashFromClass3, "radXCrashFromClass3");
			radXCrashFromClass3.Name = "radXCrashFromClass3";
			radXCrashFromClass3.UseVisualStyleBackColor = true;
			// numXClass3
			resources.ApplyResources(numXClass3, "numXClass3");
			numXClass3.Maximum = 9999M;
			numXClass3.Minimum = -100M;
			numXClass3.Name = "numXClass3";
			numXClass3.ValueChanged += UpdateView;
			// groupBox1
			groupBox1.Controls.Add(numSClass3);
			groupBox1.Controls.Add(numSClass2);
			groupBox1.Controls.Add(numSClass1);
			groupBox1.Controls.Add(radSCrashFromClass3);
			groupBox1.Controls.Add(label44);
			groupBox1.Controls.Add(radSCrashFromClass2);
			groupBox1.Controls.Add(radSCrashFromClass1);
			resources.ApplyResources(groupBox1, "groupBox1");
			groupBox1.Name = "groupBox1";
			groupBox1.TabStop = false;
			// label44
			resources.ApplyResources(label44, "label44");
			label44.Name = "label44";
			// label43
			resources.ApplyResources(label43, "label43");
			label43.Name = "label43";
			// label42
			resources.ApplyResources(label42, "label42");
			label42.Name = "label42";
			// label41
			resources.ApplyResources(label41, "label41");
			label41.Name = "label41";
			// cmdWriteConfig
			resources.ApplyResources(cmdWriteConfig, "cmdWriteConfig");
			cmdWriteConfig.Name = "cmdWriteConfig";
			cmdWriteConfig.UseVisualStyleBackColor = true;
			cmdWriteConfig.Click += cmdWriteConfig_Click;
			// groupBox2
			groupBox2.Controls.Add(lblMicS3);
			groupBox2.Controls.Add(lblMicS2);
			groupBox2.Controls.Add(lblMicS1);
			groupBox2.Controls.Add(lblMicQ);
			groupBox2.Controls.Add(label35);
			groupBox2.Controls.Add(lblZS3);
			groupBox2.Controls.Add(lblZS2);
			groupBox2.Controls.Add(lblZS1);
			groupBox2.Controls.Add(lblZQ);
			groupBox2.Controls.Add(lblYS3);
			groupBox2.Controls.Add(lblYS2);
			groupBox2.Controls.Add(lblYS1);
			groupBox2.Controls.Add(lblYQ);
			groupBox2.Controls.Add(lblXS3);
			groupBox2.Controls.Add(lblXS2);
			groupBox2.Controls.Add(lblXS1);
			groupBox2.Controls.Add(lblXQ);
			groupBox2.Controls.Add(lblSumS3);
			groupBox2.Controls.Add(lblSumS2);
			groupBox2.Controls.Add(lblSumS1);
			groupBox2.Controls.Add(lblSumQ);
			groupBox2.Controls.Add(label31);
			groupBox2.Controls.Add(label30);
			groupBox2.Controls.Add(label29);
			groupBox2.Controls.Add(label28);
			groupBox2.Controls.Add(label27);
			groupBox2.Controls.Add(label26);
			groupBox2.Controls.Add(label25);
			groupBox2.Controls.Add(lblSelectedSum);
			resources.ApplyResources(groupBox2, "groupBox2");
			groupBox2.Name = "groupBox2";
			groupBox2.TabStop = false;
			// result labels
			resources.ApplyResources(lblMicS3, "lblMicS3");
			lblMicS3.Name = "lblMicS3";
			resources.ApplyResources(lblMicS2, "lblMicS2");
			lblMicS2.Name = "lblMicS2";
			resources.ApplyResources(lblMicS1, "lblMicS1");
			lblMicS1.Name = "lblMicS1";
			resources.ApplyResources(lblMicQ, "lblMicQ");
			lblMicQ.Name = "lblMicQ";
			resources.ApplyResources(label35, "label35");
			label35.Name = "label35";
			resources.ApplyResources(lblZS3, "lblZS3");
			lblZS3.Name = "lblZS3";
			resources.ApplyResources(lblZS2, "lblZS2");
			lblZS2.Name = "lblZS2";
			resources.ApplyResources(lblZS1, "lblZS1");
			lblZS1.Name = "lblZS1";
			resources.ApplyResources(lblZQ, "lblZQ");
			lblZQ.Name = "lblZQ";
			resources.ApplyResources(lblYS3, "lblYS3");
			lblYS3.Name = "lblYS3";
			resources.ApplyResources(lblYS2, "lblYS2");
			lblYS2.Name = "lblYS2";
			resources.ApplyResources(lblYS1, "lblYS1");
			lblYS1.Name = "lblYS1";
			resources.ApplyResources(lblYQ, "lblYQ");
			lblYQ.Name = "lblYQ";
			resources.ApplyResources(lblXS3, "lblXS3");
			lblXS3.Name = "lblXS3";
			resources.ApplyResources(lblXS2, "lblXS2");
			lblXS2.Name = "lblXS2";
			resources.ApplyResources(lblXS1, "lblXS1");
			lblXS1.Name = "lblXS1";
			resources.ApplyResources(lblXQ, "lblXQ");
			lblXQ.Name = "lblXQ";
			resources.ApplyResources(lblSumS3, "lblSumS3");
			lblSumS3.Name = "lblSumS3";
			resources.ApplyResources(lblSumS2, "lblSumS2");
			lblSumS2.Name = "lblSumS2";
			resources.ApplyResources(lblSumS1, "lblSumS1");
			lblSumS1.Name = "lblSumS1";
			resources.ApplyResources(lblSumQ, "lblSumQ");
			lblSumQ.Name = "lblSumQ";
			resources.ApplyResources(label31, "label31");
			label31.Name = "label31";
			resources.ApplyResources(label30, "label30");
			label30.Name = "label30";
			resources.ApplyResources(label29, "label29");
			label29.Name = "label29";
			resources.ApplyResources(label28, "label28");
			label28.Name = "label28";
			resources.ApplyResources(label27, "label27");
			label27.Name = "label27";
			resources.ApplyResources(label26, "label26");
			label26.Name = "label26";
			resources.ApplyResources(label25, "label25");
			label25.Name = "label25";
			resources.ApplyResources(lblSelectedSum, "lblSelectedSum");
			lblSelectedSum.Name = "lblSelectedSum";
			// tabPage2
			tabPage2.Controls.Add(label48);
			tabPage2.Controls.Add(pictureBox3);
			tabPage2.Controls.Add(cmdSendText);
			tabPage2.Controls.Add(chkAutoSaveAfterTeachOff);
			tabPage2.Controls.Add(cmdWriteTeach);
			tabPage2.Controls.Add(groupBox3);
			tabPage2.Controls.Add(lblTeachStatus);
			tabPage2.Controls.Add(label8);
			tabPage2.Controls.Add(txtTeachBeschreibung);
			tabPage2.Controls.Add(cmdTeachOn);
			tabPage2.Controls.Add(cmdTeachOff);
			resources.ApplyResources(tabPage2, "tabPage2");
			tabPage2.Name = "tabPage2";
			tabPage2.UseVisualStyleBackColor = true;
			// label48
			resources.ApplyResources(label48, "label48");
			label48.BackColor = Color.Transparent;
			label48.Name = "label48";
			// pictureBox3
			resources.ApplyResources(pictureBox3, "pictureBox3");
			pictureBox3.Name = "pictureBox3";
			pictureBox3.TabStop = false;
			// cmdSendText
			resources.ApplyResources(cmdSendText, "cmdSendText");
			cmdSendText.Name = "cmdSendText";
			cmdSendText.UseVisualStyleBackColor = true;
			cmdSendText.Click += cmdSendText_Click;
			// chkAutoSaveAfterTeachOff
			resources.ApplyResources(chkAutoSaveAfterTeachOff, "chkAutoSaveAfterTeachOff");
			chkAutoSaveAfterTeachOff.Checked = true;
			chkAutoSaveAfterTeachOff.CheckState = CheckState.Checked;
			chkAutoSaveAfterTeachOff.Name = "chkAutoSaveAfterTeachOff";
			chkAutoSaveAfterTeachOff.UseVisualStyleBackColor = true;
			// cmdWriteTeach
			resources.ApplyResources(cmdWriteTeach, "cmdWriteTeach");
			cmdWriteTeach.Name = "cmdWriteTeach";
			cmdWriteTeach.UseVisualStyleBackColor = true;
			cmdWriteTeach.Click += cmdWriteTeach_Click;
			// groupBox3
			groupBox3.Controls.Add(txtVibLastMax);
			groupBox3.Controls.Add(label6);
			groupBox3.Controls.Add(txtEventTimeReadyDelay);
			groupBox3.Controls.Add(txtEventTimeoutValue);
			groupBox3.Controls.Add(label37);
			groupBox3.Controls.Add(label36);
			groupBox3.Controls.Add(txtSystemDelayTime);
			groupBox3.Controls.Add(label34);
			groupBox3.Controls.Add(txtBetriebsmodus);
			groupBox3.Controls.Add(label33);
			groupBox3.Controls.Add(txtEinbaulage);
			groupBox3.Controls.Add(label32);
			groupBox3.Controls.Add(label23);
			groupBox3.Controls.Add(label22);
			groupBox3.Controls.Add(label21);
			groupBox3.Controls.Add(label14);
			groupBox3.Controls.Add(label20);
			groupBox3.Controls.Add(txtMicGain);
			groupBox3.Controls.Add(txtTeachdauer);
			groupBox3.Controls.Add(label19);
			groupBox3.Controls.Add(txtMicLastMax);
			groupBox3.Controls.Add(txtMicQ);
			groupBox3.Controls.Add(label18);
			groupBox3.Controls.Add(txtMaxYZ);
			groupBox3.Controls.Add(txtZLastMax);
			groupBox3.Controls.Add(txtZQ);
			groupBox3.Controls.Add(label17);
			groupBox3.Controls.Add(txtMaxXZ);
			groupBox3.Controls.Add(txtYLastMax);
			groupBox3.Controls.Add(txtYQ);
			groupBox3.Controls.Add(label16);
			groupBox3.Controls.Add(txtMaxXY);
			groupBox3.Controls.Add(txtXLastMax);
			groupBox3.Controls.Add(txtXQ);
			groupBox3.Controls.Add(label15);
			groupBox3.Controls.Add(txtMaxXYZ);
			groupBox3.Controls.Add(txtSumLastMax);
			groupBox3.Controls.Add(txtSumQ);
			groupBox3.Controls.Add(label13);
			groupBox3.Controls.Add(label12);
			groupBox3.Controls.Add(label10);
			groupBox3.Controls.Add(label11);
			resources.ApplyResources(groupBox3, "groupBox3");
			groupBox3.Name = "groupBox3";
			groupBox3.TabStop = false;
			// txtVibLastMax
			resources.ApplyResources(txtVibLastMax, "txtVibLastMax");
			txtVibLastMax.Name = "txtVibLastMax";
			txtVibLastMax.ReadOnly = true;
			// label6
			resources.ApplyResources(label6, "label6");
			label6.Name = "label6";
			// txtEventTimeReadyDelay
			resources.ApplyResources(txtEventTimeReadyDelay, "txtEventTimeReadyDelay");
			txtEventTimeReadyDelay.Name = "txtEventTimeReadyDelay";
			// txtEventTimeoutValue
			resources.ApplyResources(txtEventTimeoutValue, "txtEventTimeoutValue");
			txtEventTimeoutValue.Name = "txtEventTimeoutValue";
			// label37
			resources.ApplyResources(label37, "label37");
			label37.Name = "label37";
			// label36
			resources.ApplyResources(label36, "label36");
			label36.Name = "label36";
			// txtSystemDelayTime
			resources.ApplyResources(txtSystemDelayTime, "txtSystemDelayTime");
			txtSystemDelayTime.Name = "txtSystemDelayTime";
			// label34
			resources.ApplyResources(label34, "label34");
			label34.Name = "label34";
			// txtBetriebsmodus
			resources.ApplyResources(txtBetriebsmodus, "txtBetriebsmodus");
			txtBetriebsmodus.Name = "txtBetriebsmodus";
			// label33
			resources.ApplyResources(label33, "label33");
			label33.Name = "label33";
			// txtEinbaulage
			resources.ApplyResources(txtEinbaulage, "txtEinbaulage");
			txtEinbaulage.Name = "txtEinbaulage";
			// label32
			resources.ApplyResources(label32, "label32");
			label32.Name = "label32";
			// label23
			resources.ApplyResources(label23, "label23");
			label23.Name = "label23";
			// label22
			resources.ApplyResources(label22, "label22");
			label22.Name = "label22";
			// label21
			resources.ApplyResources(label21, "label21");
			label21.Name = "label21";
			// label14
			resources.ApplyResources(label14, "label14");
			label14.Name = "label14";
			// label20
			resources.ApplyResources(label20, "label20");
			label20.Name = "label20";
			// txtMicGain
			resources.ApplyResources(txtMicGain, "txtMicGain");
			txtMicGain.Name = "txtMicGain";
			// txtTeachdauer
			resources.ApplyResources(txtTeachdauer, "txtTeachdauer");
			txtTeachdauer.Name = "txtTeachdauer";
			txtTeachdauer.ReadOnly = true;
			// label19
			resources.ApplyResources(label19, "label19");
			label19.Name = "label19";
			// txtMicLastMax
			resources.ApplyResources(txtMicLastMax, "txtMicLastMax");
			txtMicLastMax.Name = "txtMicLastMax";
			txtMicLastMax.ReadOnly = true;
			// txtMicQ
			resources.ApplyResources(txtMicQ, "txtMicQ");
			txtMicQ.Name = "txtMicQ";
			txtMicQ.Leave += UpdateView;
			// label18
			resources.ApplyResources(label18, "label18");
			label18.Name = "label18";
			// txtMaxYZ
			resources.ApplyResources(txtMaxYZ, "txtMaxYZ");
			txtMaxYZ.Name = "txtMaxYZ";
			txtMaxYZ.Leave += UpdateView;
			// txtZLastMax
			resources.ApplyResources(txtZLastMax, "txtZLastMax");
			txtZLastMax.Name = "txtZLastMax";
			txtZLastMax.ReadOnly = true;
			// txtZQ
			resources.ApplyResources(txtZQ, "txtZQ");
			txtZQ.Name = "txtZQ";
			txtZQ.Leave += UpdateView;
			// label17
			resources.ApplyResources(label17, "label17");
			label17.Name = "label17";
			// txtMaxXZ
			resources.ApplyResources(txtMaxXZ, "txtMaxXZ");
			txtMaxXZ.Name = "txtMaxXZ";
			txtMaxXZ.Leave += UpdateView;
			// txtYLastMax
			resources.ApplyResources(txtYLastMax, "txtYLastMax");
			txtYLastMax.Name = "txtYLastMax";
			txtYLastMax.ReadOnly = true;
			// txtYQ
			resources.ApplyResources(txtYQ, "txtYQ");
			txtYQ.Name = "txtYQ";
			txtYQ.Leave += UpdateView;
			// label16
			resources.ApplyResources(label16, "label16");
			label16.Name = "label16";
			// txtMaxXY
			resources.ApplyResources(txtMaxXY, "txtMaxXY");
			txtMaxXY.Name = "txtMaxXY";
			txtMaxXY.Leave += UpdateView;
			// txtXLastMax
			resources.ApplyResources(txtXLastMax, "txtXLastMax");
			txtXLastMax.Name = "txtXLastMax";
			txtXLastMax.ReadOnly = true;
			// txtXQ
			resources.ApplyResources(txtXQ, "txtXQ");
			txtXQ.Name = "txtXQ";
			txtXQ.Leave += UpdateView;
			// label15
			resources.ApplyResources(label15, "label15");
			label15.Name = "label15";
			// txtMaxXYZ
			resources.ApplyResources(txtMaxXYZ, "txtMaxXYZ");
			txtMaxXYZ.Name = "txtMaxXYZ";
			txtMaxXYZ.Leave += UpdateView;
			// txtSumLastMax
			resources.ApplyResources(txtSumLastMax, "txtSumLastMax");
			txtSumLastMax.Name = "txtSumLastMax";
			txtSumLastMax.ReadOnly = true;
			// txtSumQ
			resources.ApplyResources(txtSumQ, "txtSumQ");
			txtSumQ.Name = "txtSumQ";
			txtSumQ.ReadOnly = true;
			// label13
			resources.ApplyResources(label13, "label13");
			label13.Name = "label13";
			// label12
			resources.ApplyResources(label12, "label12");
			label12.Name = "label12";
			// label10
			resources.ApplyResources(label10, "label10");
			label10.Name = "label10";
			// label11
			resources.ApplyResources(label11, "label11");
			label11.Name = "label11";
			// lblTeachStatus
			resources.ApplyResources(lblTeachStatus, "lblTeachStatus");
			lblTeachStatus.Name = "lblTeachStatus";
			// label8
			resources.ApplyResources(label8, "label8");
			label8.Name = "label8";
			// txtTeachBeschreibung
			resources.ApplyResources(txtTeachBeschreibung, "txtTeachBeschreibung");
			txtTeachBeschreibung.Name = "txtTeachBeschreibung";
			// tabPage3
			tabPage3.Controls.Add(cmdSaveLogToFile);
			tabPage3.Controls.Add(cmdClearLogEntries);
			tabPage3.Controls.Add(chkParseExternalReadLogResponses);
			tabPage3.Controls.Add(cmdSwitchFromTo);
			tabPage3.Controls.Add(dateReadLogTo);
			tabPage3.Controls.Add(dateReadLogFrom);
			tabPage3.Controls.Add(cmdDeleteLog);
			tabPage3.Controls.Add(lstLogEntries);
			tabPage3.Controls.Add(numLogEntryCount);
			tabPage3.Controls.Add(label9);
			tabPage3.Controls.Add(cmdReadLog);
			resources.ApplyResources(tabPage3, "tabPage3");
			tabPage3.Name = "tabPage3";
			tabPage3.UseVisualStyleBackColor = true;
			// cmdSaveLogToFile
			resources.ApplyResources(cmdSaveLogToFile, "cmdSaveLogToFile");
			cmdSaveLogToFile.Name = "cmdSaveLogToFile";
			cmdSaveLogToFile.UseVisualStyleBackColor = true;
			cmdSaveLogToFile.Click += cmdSaveLogToFile_Click;
			// cmdClearLogEntries
			resources.ApplyResources(cmdClearLogEntries, "cmdClearLogEntries");
			cmdClearLogEntries.Name = "cmdClearLogEntries";
			cmdClearLogEntries.UseVisualStyleBackColor = true;
			cmdClearLogEntries.Click += cmdClearLogEntries_Click;
			// chkParseExternalReadLogResponses
			resources.ApplyResources(chkParseExternalReadLogResponses, "chkParseExternalReadLogResponses");
			chkParseExternalReadLogResponses.Checked = true;
			chkParseExternalReadLogResponses.CheckState = CheckState.Checked;
			chkParseExternalReadLogResponses.Name = "chkParseExternalReadLogResponses";
			chkParseExternalReadLogResponses.UseVisualStyleBackColor = true;
			// cmdSwitchFromTo
			resources.ApplyResources(cmdSwitchFromTo, "cmdSwitchFromTo");
			cmdSwitchFromTo.Name = "cmdSwitchFromTo";
			cmdSwitchFromTo.UseVisualStyleBackColor = true;
			cmdSwitchFromTo.Click += cmdSwitchFromTo_Click;
			// dateReadLogTo
			resources.ApplyResources(dateReadLogTo, "dateReadLogTo");
			dateReadLogTo.Format = DateTimePickerFormat.Custom;
			dateReadLogTo.Name = "dateReadLogTo";
			dateReadLogTo.Value = new DateTime(2099, 12, 31, 23, 59, 59, 0);
			// dateReadLogFrom
			resources.ApplyResources(dateReadLogFrom, "dateReadLogFrom");
			dateReadLogFrom.Format = DateTimePickerFormat.Custom;
			dateReadLogFrom.Name = "dateReadLogFrom";
			dateReadLogFrom.Value = new DateTime(2000, 1, 1, 0, 0, 0, 0);
			// cmdDeleteLog
			resources.ApplyResources(cmdDeleteLog, "cmdDeleteLog");
			cmdDeleteLog.Name = "cmdDeleteLog";
			cmdDeleteLog.UseVisualStyleBackColor = true;
			cmdDeleteLog.Click += cmdDeleteLog_Click;
			// lstLogEntries
			resources.ApplyResources(lstLogEntries, "lstLogEntries");
			lstLogEntries.Name = "lstLogEntries";
			lstLogEntries.UseCompatibleStateImageBehavior = false;
			lstLogEntries.View = View.Details;
			// numLogEntryCount
			resources.ApplyResources(numLogEntryCount, "numLogEntryCount");
			numLogEntryCount.Maximum = 1000M;
			numLogEntryCount.Minimum = 1M;
			numLogEntryCount.Name = "numLogEntryCount";
			numLogEntryCount.Value = 10M;
			// label9
			resources.ApplyResources(label9, "label9");
			label9.Name = "label9";
			// cmdReadLog
			resources.ApplyResources(cmdReadLog, "cmdReadLog");
			cmdReadLog.Name = "cmdReadLog";
			cmdReadLog.UseVisualStyleBackColor = true;
			cmdReadLog.Click += cmdReadLog_Click;
			// cmdLoad
			resources.ApplyResources(cmdLoad, "cmdLoad");
			cmdLoad.Name = "cmdLoad";
			cmdLoad.UseVisualStyleBackColor = true;
			cmdLoad.Click += cmdLoad_Click;
			// cmdSave
			resources.ApplyResources(cmdSave, "cmdSave");
			cmdSave.Name = "cmdSave";
			cmdSave.UseVisualStyleBackColor = true;
			cmdSave.Click += cmdSave_Click;
			// txtModuleInfo
			resources.ApplyResources(txtModuleInfo, "txtModuleInfo");
			txtModuleInfo.Name = "txtModuleInfo";
			txtModuleInfo.ReadOnly = true;
			// label7
			resources.ApplyResources(label7, "label7");
			label7.Name = "label7";
			// cmdSaveToFlash
			resources.ApplyResources(cmdSaveToFlash, "cmdSaveToFlash");
			cmdSaveToFlash.Name = "cmdSaveToFlash";
			cmdSaveToFlash.UseVisualStyleBackColor = true;
			cmdSaveToFlash.Click += cmdSaveToFlash_Click;
			// numProfile
			resources.ApplyResources(numProfile, "numProfile");
			numProfile.Maximum = 10M;
			numProfile.Minimum = 1M;
			numProfile.Name = "numProfile";
			numProfile.Value = 1M;
			// label24
			resources.ApplyResources(label24, "label24");
			label24.Name = "label24";
			// cmdSetProfile
			resources.ApplyResources(cmdSetProfile, "cmdSetProfile");
			cmdSetProfile.Name = "cmdSetProfile";
			cmdSetProfile.UseVisualStyleBackColor = true;
			cmdSetProfile.Click += cmdSetProfile_Click;
			// saveFileDialog1
			saveFileDialog1.DefaultExt = "cs3config";
			resources.ApplyResources(saveFileDialog1, "saveFileDialog1");
			// openFileDialog1
			openFileDialog1.FileName = "openFileDialog1";
			resources.ApplyResources(openFileDialog1, "openFileDialog1");
			// cmdWriteAll
			resources.ApplyResources(cmdWriteAll, "cmdWriteAll");
			cmdWriteAll.Name = "cmdWriteAll";
			cmdWriteAll.UseVisualStyleBackColor = true;
			cmdWriteAll.Click += cmdWriteAll_Click;
			// groupBox4
			groupBox4.Controls.Add(cmdRefreshInfo);
			groupBox4.Controls.Add(txtHybridTime);
			groupBox4.Controls.Add(label49);
			groupBox4.Controls.Add(txtModuleTime);
			groupBox4.Controls.Add(label40);
			groupBox4.Controls.Add(txtFehlercode);
			groupBox4.Controls.Add(label39);
			groupBox4.Controls.Add(txtBetriebsstunden);
			groupBox4.Controls.Add(label38);
			groupBox4.Controls.Add(label7);
			groupBox4.Controls.Add(txtModuleInfo);
			resources.ApplyResources(groupBox4, "groupBox4");
			groupBox4.Name = "groupBox4";
			groupBox4.TabStop = false;
			// cmdRefreshInfo
			resources.ApplyResources(cmdRefreshInfo, "cmdRefreshInfo");
			cmdRefreshInfo.Name = "cmdRefreshInfo";
			cmdRefreshInfo.UseVisualStyleBackColor = true;
			cmdRefreshInfo.Click += cmdRefreshInfo_Click;
			// txtHybridTime
			resources.ApplyResources(txtHybridTime, "txtHybridTime");
			txtHybridTime.Name = "txtHybridTime";
			txtHybridTime.ReadOnly = true;
			// label49
			resources.ApplyResources(label49, "label49");
			label49.Name = "label49";
			// txtModuleTime
			resources.ApplyResources(txtModuleTime, "txtModuleTime");
			txtModuleTime.Name = "txtModuleTime";
			txtModuleTime.ReadOnly = true;
			// label40
			resources.ApplyResources(label40, "label40");
			label40.Name = "label40";
			// txtFehlercode
			resources.ApplyResources(txtFehlercode, "txtFehlercode");
			txtFehlercode.Name = "txtFehlercode";
			txtFehlercode.ReadOnly = true;
			// label39
			resources.ApplyResources(label39, "label39");
			label39.Name = "label39";
			// txtBetriebsstunden
			resources.ApplyResources(txtBetriebsstunden, "txtBetriebsstunden");
			txtBetriebsstunden.Name = "txtBetriebsstunden";
			txtBetriebsstunden.ReadOnly = true;
			// label38
			resources.ApplyResources(label38, "label38");
			label38.Name = "label38";
			// pictureBox1
			resources.ApplyResources(pictureBox1, "pictureBox1");
			pictureBox1.Name = "pictureBox1";
			pictureBox1.TabStop = false;
			// label46
			resources.ApplyResources(label46, "label46");
			label46.BackColor = Color.Transparent;
			label46.Name = "label46";
			// chkHybridPresent
			resources.ApplyResources(chkHybridPresent, "chkHybridPresent");
			chkHybridPresent.Checked = true;
			chkHybridPresent.CheckState = CheckState.Checked;
			chkHybridPresent.Name = "chkHybridPresent";
			chkHybridPresent.UseVisualStyleBackColor = true;
			// CrashConfigForm
			resources.ApplyResources(this, "$this");
			AutoScaleMode = AutoScaleMode.Font;
			Controls.Add(chkHybridPresent);
			Controls.Add(label46);
			Controls.Add(pictureBox1);
			Controls.Add(groupBox4);
			Controls.Add(cmdWriteAll);
			Controls.Add(cmdSetProfile);
			Controls.Add(label24);
			Controls.Add(cmdSave);
			Controls.Add(cmdLoad);
			Controls.Add(numProfile);
			Controls.Add(cmdSaveToFlash);
			Controls.Add(tabControl1);
			Controls.Add(button5);
			Controls.Add(cmdReadConfig);
			Name = "CrashConfigForm";
			FormClosing += CrashConfigForm_FormClosing;
			((ISupportInitialize)numSClass3).EndInit();
			((ISupportInitialize)numSClass2).EndInit();
			((ISupportInitialize)numSClass1).EndInit();
			grpSum.ResumeLayout(false);
			grpSum.PerformLayout();
			grpX.ResumeLayout(false);
			grpX.PerformLayout();
			grpY.ResumeLayout(false);
			grpY.PerformLayout();
			grpZ.ResumeLayout(false);
			grpZ.PerformLayout();
			grpMic.ResumeLayout(false);
			grpMic.PerformLayout();
			grpMaxSuchenIn.ResumeLayout(false);
			grpMaxSuchenIn.PerformLayout();
			tabControl1.ResumeLayout(false);
			tabPage1.ResumeLayout(false);
			tabPage1.PerformLayout();
			((ISupportInitialize)pictureBox2).EndInit();
			groupBox8.ResumeLayout(false);
			groupBox8.PerformLayout();
			((ISupportInitialize)numZClass2).EndInit();
			((ISupportInitialize)numZClass1).EndInit();
			((ISupportInitialize)numZClass3).EndInit();
			groupBox6.ResumeLayout(false);
			groupBox6.PerformLayout();
			((ISupportInitialize)numMicClass1).EndInit();
			((ISupportInitialize)numMicClass3).EndInit();
			((ISupportInitialize)numMicClass2).EndInit();
			groupBox7.ResumeLayout(false);
			groupBox7.PerformLayout();
			((ISupportInitialize)numYClass2).EndInit();
			((ISupportInitialize)numYClass1).EndInit();
			((ISupportInitialize)numYClass3).EndInit();
			groupBox5.ResumeLayout(false);
			groupBox5.PerformLayout();
			((ISupportInitialize)numXClass1).EndInit();
			((ISupportInitialize)numXClass2).EndInit();
			((ISupportInitialize)numXClass3).EndInit();
			groupBox1.ResumeLayout(false);
			groupBox1.PerformLayout();
			groupBox2.ResumeLayout(false);
			groupBox2.PerformLayout();
			tabPage2.ResumeLayout(false);
			tabPage2.PerformLayout();
			((ISupportInitialize)pictureBox3).EndInit();
			groupBox3.ResumeLayout(false);
			groupBox3.PerformLayout();
			tabPage3.ResumeLayout(false);
			tabPage3.PerformLayout();
			((ISupportInitialize)numLogEntryCount).EndInit();
			((ISupportInitialize)numProfile).EndInit();
			groupBox4.ResumeLayout(false);
			groupBox4.PerformLayout();
			((ISupportInitialize)pictureBox1).EndInit();
			ResumeLayout(false);
			PerformLayout();
		}
	}
}
