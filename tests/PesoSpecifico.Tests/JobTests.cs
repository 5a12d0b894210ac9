/*
 * Drives the add-in through the test viewer from Viewer. Each test writes or removes the settings
 * file, opens the example scene, clicks the menu or tool bar commands, and checks the captions,
 * message texts, scene notes and settings the add-in leaves behind. Settings must be written
 * before Open, because the add-in reads them when it loads. Each click is wrapped in Messages,
 * which closes message boxes and returns their texts, and hands any dialog to the given action.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using cs_IniHandlerDevelop;
using Pellenix.SpinFirePro;
using ViewerHost;
using Xunit;

namespace PesoSpecifico.Tests
{
    public class JobTests
    {
        [Fact]
        public void LoadAddsMenuAndButtonsAndCopiesSettingsOnFirstStart()
        {
            // Without the settings file, Open is a first start, and the add-in writes the file
            // that the last asserts read back.
            File.Delete(Viewer.SettingsPath);
            ViewerForm viewer = Viewer.Open();

            // Bar and control indexes count from 1, as in ClickButton: bar 1 holds the menu, whose
            // first control is the add-in's popup, and bar 2 is the tool bar.
            ISFCommandBarPopup menu = (ISFCommandBarPopup)viewer.App.CommandBars[1].Controls[1];
            Assert.Equal("Weight calculator", menu.Caption);
            // The menu's compute caption ends in two exclamation marks, and the tool bar's in one.
            Assert.Equal(new[] { "Material : Steel", "Compute weight !!" }, new[] { menu.CommandBar.Controls[1].Caption, menu.CommandBar.Controls[2].Caption });
            SFCommandBarControls buttons = viewer.App.CommandBars[2].Controls;
            Assert.Equal(new[] { "Material : Steel", "Compute weight !" }, new[] { buttons[1].Caption, buttons[2].Caption });

            IniStructure settings = IniStructure.ReadIni(Viewer.SettingsPath);
            Assert.Equal("1033", settings.GetValue("SETTINGS", "CurrLang"));
            Assert.Equal("1", settings.GetValue("SETTINGS", "CurrUnits"));
            Assert.Equal("0", settings.GetValue("SETTINGS", "MarkUp_Unit"));
        }

        /// <summary>
        /// Each TipoVisu value picks the output: 0 gives a message box only, 1 a scene note only,
        /// and 2 both.
        /// </summary>
        [Theory]
        [InlineData(0, 1, 0)]
        [InlineData(1, 0, 1)]
        [InlineData(2, 1, 1)]
        public void ComputeWeighsTheVisibleParts(int tipoVisu, int messageCount, int noteCount)
        {
            Viewer.Settings("TipoVisu=" + tipoVisu);
            ViewerForm viewer = Viewer.Open();

            var messages = Viewer.Messages(() => viewer.ClickButton(2));

            Assert.Equal(messageCount, messages.Count);
            Assert.Equal(noteCount, viewer.View().Notes.Count);
            foreach (string message in messages)
                Assert.StartsWith("Volume : 1.2 dm3 \n- Material : Steel \n Weight : 9.42 kg", message);
            foreach (SceneNote note in viewer.View().Notes)
            {
                Assert.Equal("Material : Steel \n Weight : 9.42 kg", note.Text);
                Assert.Equal("Parts : \n\nBlock\nPlate\n", note.XText);
                // Without a reference point, the note's Position stays at the origin.
                Assert.Equal(new[] { 100.0, 50, 105 }, new[] { note.Point.x, note.Point.y, note.Point.z });
                Assert.Equal(new[] { 0.0, 0, 0 }, new[] { note.Position.x, note.Position.y, note.Position.z });
            }
        }

        [Fact]
        public void ComputeWeighsTheRightClickedParts()
        {
            Viewer.Settings("WeightCalc=1");
            ViewerForm viewer = Viewer.Open();
            viewer.App.RightClick("2");

            var messages = Viewer.Messages(() => viewer.ClickButton(2));

            // Only the right-clicked part 2, Plate, is weighed: 0.2 dm3 times 7.85 gives 1.57 kg.
            Assert.Equal("Volume : 0.2 dm3 \n- Material : Steel \n Weight : 1.57 kg \n\n- Parts : \n\nPlate\n", Assert.Single(messages));
        }

        [Fact]
        public void ReferencePointPlacesTheNoteWherePicked()
        {
            Viewer.Settings("RefPoint=1", "TipoVisu=1");
            ViewerForm viewer = Viewer.Open();

            // With RefPoint on, compute only asks for a pick and adds no note until part 2 is
            // left-clicked.
            Assert.Equal("Pick the reference point on a part.", Assert.Single(Viewer.Messages(() => viewer.ClickButton(2))));
            Assert.Empty(viewer.View().Notes);
            viewer.App.LeftClick("2");

            SceneNote note = Assert.Single(viewer.View().Notes);
            Assert.Equal("Material : Steel \n Weight : 9.42 kg", note.Text);
            // The note's Point is the picked point, and its Position is that point moved by 20 on
            // each axis.
            Assert.Equal(new[] { 100.0, 50, 205 }, new[] { note.Point.x, note.Point.y, note.Point.z });
            Assert.Equal(new[] { 120.0, 70, 225 }, new[] { note.Position.x, note.Position.y, note.Position.z });
        }

        [Fact]
        public void MaterialDialogChangesTheMaterial()
        {
            Viewer.Settings();
            ViewerForm viewer = Viewer.Open();

            string[] shown = null;
            // The dialog's first text box holds the material name and the second its specific
            // weight; the action records both, writes new ones and accepts.
            Viewer.Messages(() => viewer.ClickButton(1), dialog =>
            {
                TextBox[] boxes = dialog.Controls.OfType<TextBox>().ToArray();
                shown = boxes.Select(b => b.Text).ToArray();
                boxes[0].Text = "Aluminium";
                boxes[1].Text = "2.7";
                ((Button)dialog.AcceptButton).PerformClick();
            });

            Assert.Equal(new[] { "Steel", "7.85" }, shown);
            ISFCommandBarPopup menu = (ISFCommandBarPopup)viewer.App.CommandBars[1].Controls[1];
            Assert.Equal("Material : Aluminium", menu.CommandBar.Controls[1].Caption);
            Assert.Equal("Material : Aluminium", viewer.App.CommandBars[2].Controls[1].Caption);
            IniStructure settings = IniStructure.ReadIni(Viewer.SettingsPath);
            // The material section's name carries the CurrLang value 1033.
            Assert.Equal("Aluminium", settings.GetValue("CURRENTMATERIAL_1033", "CurrMat"));
            Assert.Equal("2.7", settings.GetValue("CURRENTMATERIAL_1033", "CurrPesoSpec"));
            // 1.2 dm3 times the new specific weight 2.7 gives 3.24 kg.
            Assert.Contains("Weight : 3.24 kg", Assert.Single(Viewer.Messages(() => viewer.ClickButton(2))));
        }

        [Fact]
        public void WithNoDocumentComputeDoesNothingAndTheMaterialDialogOpens()
        {
            Viewer.Settings();
            ViewerForm viewer = Viewer.Open();
            // With no document open, compute shows no message, but the material dialog still
            // opens.
            viewer.App.CloseDocument();

            Assert.Empty(Viewer.Messages(() => viewer.ClickButton(2)));
            string title = null;
            Viewer.Messages(() => viewer.ClickButton(1), dialog => { title = dialog.Text; dialog.Close(); });
            Assert.Equal("Weight calculator", title);
        }

        [Fact]
        public void ClosingTheViewerUnloadsTheAddIn()
        {
            Viewer.Settings();
            ViewerForm viewer = Viewer.Open();
            // Reads the add-in's private application field, which is set while the add-in is
            // loaded and cleared once the viewer closes.
            FieldInfo host = typeof(Connect).GetField("spinfireProApp", BindingFlags.NonPublic | BindingFlags.Instance);
            Assert.Same(viewer.App, host.GetValue(viewer.AddIn));

            viewer.Show();
            viewer.Close();

            Assert.Null(host.GetValue(viewer.AddIn));
        }
    }
}
