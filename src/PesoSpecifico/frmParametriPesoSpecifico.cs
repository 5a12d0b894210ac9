/*
 * The dialog that changes the current material. It shows the material's name and its specific
 * weight in kg/dm3; OK with a positive number hands both back with m_VariatoMaterialeCorrente set,
 * any other value is refused with a message and the dialog stays open, and Cancel changes nothing.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using ImpostazioniLingua;
using FunzioniGenericheStatiche;

namespace PesoSpecifico
{
    /// <summary>
    /// The caller fills m_PesoSpecSel_Quale and m_PesoSpecSel_Valore before showing the dialog,
    /// since OnLoad copies them into the two text boxes, and reads the same fields back after an OK
    /// result. Every caption comes from a numbered Linguaggio string. The OK button has no
    /// DialogResult of its own, so the dialog closes only after btnOK_Click has checked the value
    /// and set one.
    /// </summary>
    public class frmParametriPesoSpecifico : Form
    {
        public string m_PesoSpecSel_Quale = "";
        public double m_PesoSpecSel_Valore;
        /// <summary>
        /// Stays false unless OK is accepted, so the caller can tell an applied change from a
        /// cancel.
        /// </summary>
        public bool m_VariatoMaterialeCorrente = false;

        private Linguaggio att = new Linguaggio();
        private TextBox txtQuale = new TextBox();
        private TextBox txtValore = new TextBox();

        public frmParametriPesoSpecifico()
        {
            Text = att.DammiStringa(4);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MaximizeBox = false;
            MinimizeBox = false;
            ClientSize = new Size(360, 110);

            Label lblQuale = new Label { Text = att.DammiStringa(24), Location = new Point(12, 15), AutoSize = true };
            Label lblValore = new Label { Text = att.DammiStringa(9), Location = new Point(12, 44), AutoSize = true };
            txtQuale.SetBounds(190, 12, 158, 20);
            txtValore.SetBounds(190, 41, 158, 20);

            Button btnOK = new Button { Text = att.DammiStringa(10), Location = new Point(192, 76) };
            // Cancel needs no handler: its DialogResult closes the modal dialog, and CancelButton
            // maps Escape to it, as AcceptButton maps Enter to OK.
            Button btnCancel = new Button { Text = att.DammiStringa(12), Location = new Point(273, 76), DialogResult = DialogResult.Cancel };
            btnOK.Click += btnOK_Click;
            AcceptButton = btnOK;
            CancelButton = btnCancel;

            Controls.AddRange(new Control[] { lblQuale, txtQuale, lblValore, txtValore, btnOK, btnCancel });
        }

        protected override void OnLoad(EventArgs e)
        {
            txtQuale.Text = m_PesoSpecSel_Quale;
            // ToString follows the current culture, so 7.85 may show as "7,85"; the check in
            // btnOK_Click accepts either separator.
            txtValore.Text = m_PesoSpecSel_Valore.ToString();
            base.OnLoad(e);
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            double valore;
            // A comma becomes a point before an invariant parse, so "7,85" gives 7.85; zero,
            // negative numbers and text that does not parse all fail.
            if (!double.TryParse(txtValore.Text.Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out valore) || valore <= 0)
            {
                MessageBox.Show(att.DammiStringa(11), // Immetti il peso specifico di calcolo
                    FunzioniGeneriche.NorvotraWeight,
                    FunzioniGeneriche.buttonTypeOK,
                    FunzioniGeneriche.iconTypeWarning);
                return;
            }

            m_PesoSpecSel_Quale = txtQuale.Text;
            m_PesoSpecSel_Valore = valore;
            m_VariatoMaterialeCorrente = true;
            DialogResult = DialogResult.OK;
        }
    }
}
