/*
 * Designer for the language component that adds an "Export" verb to the forms designer. Initialize
 * captures the host's root Form and its class name, and rejects any other kind of root. On export,
 * the user picks a file whose default name is the root class name. The form and the string-table
 * types listed on the component are then passed to LanguageManager.GenerateLanguageResourceXML.
 * Type names that fail to resolve are reported in a message box and left out.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Windows.Forms;
using BelreTo.Controls;
using BelreTo.Forms;
using TwLanguage;

namespace BelreTo.Forms.Design
{
    public class TwLangComponentDesigner : System.ComponentModel.Design.ComponentDesigner
    {
        private DesignerVerbCollection _verbs;

        private Form _designedForm;

        private System.ComponentModel.IComponent _component;

        private string _rootDesignerClass;

        public override void Initialize(System.ComponentModel.IComponent component)
        {
            base.Initialize(component);
            _component = component;

            // The host service is assumed to be present, because its members are read right away.
            IDesignerHost host = GetService(typeof(IDesignerHost)) as IDesignerHost;

            // This becomes the default export file name, so root class "MyApp.MainForm" suggests
            // "MyApp.MainForm.xml".
            _rootDesignerClass = host.RootComponentClassName;
            _designedForm = host.RootComponent as Form;
            // Throwing here stops initialization for roots such as a UserControl, so later code
            // can rely on _designedForm being non-null.
            if (_designedForm == null)
            {
                throw new ApplicationException("RootComponent must be a Form");
            }
        }

        public override DesignerVerbCollection Verbs
        {
            get
            {
                // The verb collection is built on first access and cached, so each later call
                // returns the same collection.
                if (_verbs == null)
                {
                    _verbs = new DesignerVerbCollection();
                    _verbs.Add(new DesignerVerb("Export", new EventHandler(OnExport)));

                    _verbs[0].Visible = true;
                    _verbs[0].Enabled = true;
                }

                return _verbs;
            }
        }

        private void OnExport(object sender, EventArgs e)
        {
            MessageBox.Show("Export translation strings to an XML file.", "Error",
                MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            string strings = "";
            strings = GetChildControlData(_designedForm, strings);
            SaveFileDialog dlg = new SaveFileDialog();
            dlg.FileName = _rootDesignerClass + ".xml";
            // If the dialog is cancelled, nothing is written.
            if (dlg.ShowDialog() == DialogResult.OK)
            {
                List<Form> forms = new List<Form>();
                forms.Add(_designedForm);
                List<Type> typesToExport = GetTypesToExport();
                LanguageManager.GenerateLanguageResourceXML(dlg.FileName, forms, typesToExport, true);
            }
        }

        /// <summary>
        /// Get the string table types configured on the language component.
        /// </summary>
        /// <returns>list of types that could be loaded.</returns>
        private List<Type> GetTypesToExport()
        {
            List<Type> result = new List<Type>();
            // Component is the object passed to Initialize; the Designer attribute on
            // TwLanguageComponent ensures the cast matches.
            TwLanguageComponent comp = (TwLanguageComponent)Component;
            string[] types = comp.TranslationStringsTypes;
            // An unset array yields an empty list, and the export still runs with the form alone.
            if (types != null)
            {
                foreach (string type in types)
                {
                    // Type.GetType without an assembly name searches only the executing assembly
                    // and mscorlib, so types in other assemblies need assembly-qualified names.
                    Type stringsType = Type.GetType(type);
                    if (stringsType == null)
                    {
                        MessageBox.Show("Error loading string table type. Type not found:" + type +
                                        " Use full name for example: TestApp.Language.TextMessages.",
                            "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                    else
                    {
                        result.Add(stringsType);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Get the texts of all child controls of a control.
        /// </summary>
        /// <param name="control">Search parent control.</param>
        /// <param name="strings">string to append the texts to.</param>
        /// <returns>texts separated by new lines.</returns>
        private string GetChildControlData(Control control, string strings)
        {
            // Depth-first: each parent's text comes before its children's. For example, a form
            // holding a GroupBox that contains a Button yields "GroupBoxText\nButtonText\n".
            foreach (Control childControl in control.Controls)
            {
                strings = strings + childControl.Text + "\n";

                strings = GetChildControlData(childControl, strings);
            }

            return strings;
        }
    }
}
