/*
 * Gives the CS window tests their control lookup and checks that the main form, once shown, has
 * preset commands in its custom command boxes and a module address of 0000. The assembly attribute
 * runs tests one after another.
 */
using System.Linq;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace InterfacePlatineTerminal.Tests
{
    public class FormTests
    {
        /// <summary>
        /// Searches nested containers too; indexing [0] throws when no control has the name.
        /// </summary>
        internal static T Find<T>(Control form, string name) where T : Control
        {
            return (T)form.Controls.Find(name, true)[0];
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
    }
}
