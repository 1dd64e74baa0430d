// Stand-in for DevExpress.XtraEditors: plain Windows Forms controls with the members the tray
// program's designer sets.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DevExpress.XtraEditors
{
    public enum ImageLocation { MiddleRight }

    public class PanelControl : Panel, ISupportInitialize
    {
        public void BeginInit() { }
        public void EndInit() { }

        // Mono makes a form's window again only when something asks for it after ShowInTaskbar
        // changes; with this panel filling the form nothing does, and the form is left without
        // one, so Invoke on it fails. The panel asks for the new window as soon as it can.
        protected override void OnParentChanged(EventArgs e)
        {
            base.OnParentChanged(e);
            if (Parent != null) Parent.HandleDestroyed += UstPencereGitti;
        }

        private static void UstPencereGitti(object sender, EventArgs e)
        {
            var ust = (Control)sender;
            var zamanlayici = new Timer { Interval = 50 };
            zamanlayici.Tick += (s, a) =>
            {
                zamanlayici.Dispose();
                if (!ust.IsDisposed && !ust.Disposing && !ust.IsHandleCreated) _ = ust.Handle;
            };
            zamanlayici.Start();
        }
    }

    public class AppearanceOptions
    {
        public bool UseFont { get; set; }
    }

    public class AppearanceObject
    {
        private readonly Control sahip;
        public AppearanceObject(Control sahip) { this.sahip = sahip; }
        public AppearanceOptions Options { get; } = new AppearanceOptions();
        public Font Font
        {
            get { return sahip.Font; }
            set { sahip.Font = value; }
        }
    }

    public class SimpleButton : Button
    {
        public SimpleButton() { Appearance = new AppearanceObject(this); }
        public AppearanceObject Appearance { get; }

        public ImageLocation ImageLocation
        {
            set { ImageAlign = ContentAlignment.MiddleRight; }
        }
    }
}
