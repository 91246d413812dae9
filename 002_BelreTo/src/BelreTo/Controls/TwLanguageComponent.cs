/*
 * A design-time component that holds translation settings for a form: the names of string-table
 * types and a registry product id. TwLangComponentDesigner reads TranslationStringsTypes when
 * exporting, resolving each name to a type. Dispose releases the optional components container
 * before calling the base.
 */
using System.ComponentModel;
using BelreTo.Forms.Design;
using TwLanguage;

namespace BelreTo.Controls
{
    /// <summary>
    /// This designer gives the component an "Export" verb in the forms designer, and it only
    /// accepts a Form as the root component.
    /// </summary>
    [Designer(typeof (TwLangComponentDesigner))]
    public class TwLanguageComponent : Component
    {
        private RegistryLanguageProductId _registryLanguageProductId;
        // This contains the property value
        private string[] _translationStringsType;
        private IContainer components;

        /// <summary>
        /// Visible serialization writes the array into designer-generated code, so values entered
        /// in the property grid persist. Each entry must be a type name that Type.GetType can
        /// resolve.
        /// </summary>
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [EditorBrowsable(EditorBrowsableState.Always)]
        [Bindable(true)]
        [Description(
            "Enter list of types which contains string to translate. E.g. Namespace.TextMessages. This types strings will be exported to xml and loaded at runtime."
            )]
        public string[] TranslationStringsTypes
        {
            get { return _translationStringsType; }
            set { _translationStringsType = value; }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Browsable(true)]
        [EditorBrowsable(EditorBrowsableState.Always)]
        [Bindable(true)]
        [Description(
            "Use this if language directory is not in assembly root path. Language directoy path will be searched in Key: HKLM32\\Software\\QuaroRio\\<registryId> Value: LanguageDir"
            )]
        public RegistryLanguageProductId RegistryId
        {
            get { return _registryLanguageProductId; }
            set { _registryLanguageProductId = value; }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // components stays null unless InitializeComponent has run, so this check keeps
                // Dispose from throwing.
                if (components != null)
                {
                    components.Dispose();
                }
            }
            // The base cleanup runs whether or not disposing is true.
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new Container();
        }
    }
}
