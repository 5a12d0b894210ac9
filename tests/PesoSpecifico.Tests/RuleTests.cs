/*
 * Checks the add-in's edge rules through the same Viewer helpers: unit conversion, repair of an
 * incomplete settings file, the right-click parts list, the cases where compute refuses, and the
 * material dialog's check on its value. Each test prepares settings or a scene file before Open
 * and reads back message texts, captions or the settings file.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using cs_IniHandlerDevelop;
using ViewerHost;
using Xunit;

namespace PesoSpecifico.Tests
{
    public class RuleTests
    {
        /// <summary>
        /// Units 7 give inches and ounces, and 8 give millimetres and grams; 9420 g is 9.42 kg, and
        /// 332.28 oz is 9420 g over about 28.35 g per ounce.
        /// </summary>
        [Theory]
        [InlineData(7, "Volume : 73.1707308 in3 \n- Material : Steel \n Weight : 332.28 oz")]
        [InlineData(8, "Volume : 1200000 mm3 \n- Material : Steel \n Weight : 9420.00 g")]
        public void ComputeConvertsToTheChosenUnits(int units, string expected)
        {
            Viewer.Settings("CurrUnits=" + units);
            ViewerForm viewer = Viewer.Open();

            Assert.StartsWith(expected, Assert.Single(Viewer.Messages(() => viewer.ClickButton(2))));
        }

        [Fact]
        public void StartAddsMissingSettingsAndRewritesDecimalCommas()
        {
            // The file lacks CurrUnits and MarkUp_Unit and writes the specific weight with a
            // decimal comma; Open adds both keys with the defaults 1 and 0 and rewrites 7,85 as
            // 7.85.
            File.WriteAllText(Viewer.SettingsPath, "[SETTINGS]\nCurrLang=1033\n[CURRENTMATERIAL_1033]\nCurrMat=Steel\nCurrPesoSpec=7,85\n");
            Viewer.Open();

            IniStructure settings = IniStructure.ReadIni(Viewer.SettingsPath);
            Assert.Equal("1", settings.GetValue("SETTINGS", "CurrUnits"));
            Assert.Equal("0", settings.GetValue("SETTINGS", "MarkUp_Unit"));
            Assert.Equal("7.85", settings.GetValue("CURRENTMATERIAL_1033", "CurrPesoSpec"));
        }

        [Fact]
        public void RightClickedHiddenPartsAreLeftOutAndTheListEmptiesAfterCompute()
        {
            Viewer.Settings("WeightCalc=1");
            ViewerForm viewer = Viewer.Open();
            // Both parts 3 and 1 are right-clicked, but only Block is weighed, at 7.85 kg.
            viewer.App.RightClick("3");
            viewer.App.RightClick("1");

            Assert.Contains("Weight : 7.85 kg \n\n- Parts : \n\nBlock\n", Assert.Single(Viewer.Messages(() => viewer.ClickButton(2))));
            // The first compute empties the parts list, so a second compute finds nothing picked
            // and asks for a right-click.
            Assert.Equal("No part selected.\nRight-click the parts to weigh,\nthen compute again.", Assert.Single(Viewer.Messages(() => viewer.ClickButton(2))));
        }

        [Theory]
        [InlineData(";hidden", "7.85", "No visible part to weigh.")]
        [InlineData("", "0", "Enter a positive specific weight for the current material.")]
        public void ComputeRefusesWithItsMessage(string hidden, string specificWeight, string expected)
        {
            // A scene line is a name and six numbers with an optional ;hidden flag: the first case
            // hides the only part, and the second sets a zero specific weight.
            Viewer.Settings("CurrPesoSpec=" + specificWeight);
            string scene = Path.GetTempFileName();
            File.WriteAllText(scene, "Block;0;0;0;100;100;100" + hidden);
            ViewerForm viewer = Viewer.Open(scene);

            Assert.Equal(expected, Assert.Single(Viewer.Messages(() => viewer.ClickButton(2))));
        }

        [Fact]
        public void MaterialDialogRefusesANonPositiveValueAndCancelChangesNothing()
        {
            Viewer.Settings();
            ViewerForm viewer = Viewer.Open();

            List<string> messages = null;
            bool stayedOpen = false;
            Viewer.Messages(() => viewer.ClickButton(1), dialog =>
            {
                TextBox[] boxes = dialog.Controls.OfType<TextBox>().ToArray();
                boxes[0].Text = "Nothing";
                boxes[1].Text = "-1";
                // A nested Messages collects the error box shown by the refused accept, and its
                // empty action leaves other windows open, the dialog among them.
                messages = Viewer.Messages(((Button)dialog.AcceptButton).PerformClick, form => { });
                // The dialog must still be visible after the refusal; cancel then closes it.
                stayedOpen = dialog.Visible;
                ((Button)dialog.CancelButton).PerformClick();
            });

            Assert.Equal("Enter a positive specific weight for the current material.", Assert.Single(messages));
            Assert.True(stayedOpen);
            // After cancel, the old material stays in both the caption and the settings file.
            Assert.Equal("Material : Steel", viewer.App.CommandBars[2].Controls[1].Caption);
            Assert.Equal("Steel", IniStructure.ReadIni(Viewer.SettingsPath).GetValue("CURRENTMATERIAL_1033", "CurrMat"));
        }
    }
}
