using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using OBRELIA.Obdario.CrashRemote;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace InterfacePlatineTerminal.Tests
{
    public class FormTests
    {
        internal static T Find<T>(Control form, string name) where T : Control
        {
            return (T)form.Controls.Find(name, true)[0];
        }

        internal static object Call(object target, string method, params object[] args)
        {
            return target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(target, args);
        }

        [Fact]
        public void TerminalLoadsItsPresetCommands()
        {
            using (var form = new OBRELIA.Obdario.ConfigTool.CrashRemote.MainForm())
            {
                form.Show();
                Assert.Contains("GetInfo;", Find<ComboBox>(form, "cboCustomIfCommand").Items.Cast<object>());
                Assert.Contains("HoldON;", Find<ComboBox>(form, "cboCustomAccCommand").Items.Cast<object>());
                Assert.NotEmpty(Find<ComboBox>(form, "cboCustomRawCommand").Items);
                Assert.Equal("0000", Find<TextBox>(form, "txtModuleAddress").Text);
                form.Close();
            }
        }

        [Fact]
        public void TeachValuesWrittenByPara2AreReadBackByTheCsWindowAndByParse()
        {
            var para2 = new Cs3Para2
            {
                XQ = 120, YQ = 130, ZQ = 140, MicQ = 15, MaxXYZ = 300, MaxXY = 210, MaxXZ = 220, MaxYZ = 230,
                MicGain = 12, Einbaulage = 3, Betriebsmodus = 2, SystemDelayTime = 500, EventTimeoutValue = 26, EventTimeReadyDelay = 27
            };
            string line = para2.CreateString(1);

            using (var form = new CrashConfigForm())
            {
                Call(form, "SetProfileString", line);
                Assert.Equal("140", Find<TextBox>(form, "txtZQ").Text);
                Assert.Equal("300", Find<TextBox>(form, "txtMaxXYZ").Text);
                Assert.Equal(line, Call(form, "BuildProfileString"));
            }

            var parsed = Cs3Para2.Parse(line);
            Assert.Equal(line, parsed.CreateString(1));
        }
    }
}
