/*
 * Gives a borderless white WinForms form that translates itself and styles its child controls.
 * When the window handle is created, it translates the form's controls, if a language component is
 * set. It then translates the static strings of each type named in that component, resolving each
 * name by reflection. When the form loads, it walks the control tree recursively and hands the
 * current style to the matching controls. SetTwStyle must therefore be called before the form
 * loads to take effect.
 */
using System;
using BelreTo.Controls;
using BelreTo.Styles;
namespace BelreTo.Forms
{
	public class TwBlankForm : System.Windows.Forms.Form
	{
		/// <summary>
		/// The default style until SetTwStyle is called; it is passed to the controls unchanged.
		/// </summary>
		private ITwStyle twStyle = new TwDefaultStyle();
		/// <summary>
		/// When this stays null, handle creation skips every translation step.
		/// </summary>
		private TwLanguageComponent languageComponent;
		private System.ComponentModel.IContainer components;
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public TwBlankForm()
		{
			this.InitializeComponent();
		}
		public TwLanguageComponent LanguageComponent
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get
			{
				return this.languageComponent;
			}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			set
			{
				this.languageComponent = value;
			}
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void SetTwStyle(ITwStyle twStyle)
		{
			// The style is only read by LoadSubControlsStyle during OnLoad, so setting it after
			// the form has loaded does not restyle controls already shown.
			this.twStyle = twStyle;
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		protected override void OnHandleCreated(EventArgs e)
		{
			base.OnHandleCreated(e);
			// Runs after the base call and again on every handle creation, so a recreated handle
			// re-translates the controls.
			this.Translate();
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void Translate()
		{
			if (this.LanguageComponent != null)
			{
				TwLanguage.LanguageManager.TranslateControls(this, this.LanguageComponent.RegistryId);
				// Constants are translated after the controls, with the same registry id.
				this.TranslateConstants();
			}
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal void TranslateConstants()
		{
			// Assumes LanguageComponent is non-null, which Translate checks before calling this.
			if (this.LanguageComponent.TranslationStringsTypes != null)
			{
				string[] translationStringsTypes = this.LanguageComponent.TranslationStringsTypes;
				for (int i = 0; i < translationStringsTypes.Length; i++)
				{
					string typeName = translationStringsTypes[i];
					// Each type name gets its own try, so one failing name only logs a warning and
					// the remaining names are still translated; names that resolve to null are
					// skipped silently.
					try
					{
						Type type = TwBlankForm.GetType(typeName);
						if (type != null)
						{
							TwLanguage.LanguageManager.TranslateConstantClass(type, this.LanguageComponent.RegistryId);
						}
					}
					catch (Exception ex)
					{
						Console.WriteLine("[WARNING] Translating constants of type " + ex.Message);
					}
				}
			}
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public static Type GetType(string typeName)
		{
			// This call alone finds assembly-qualified names, or types in the calling assembly or
			// the core library.
			Type type = Type.GetType(typeName);
			if (type != null)
			{
				return type;
			}
			// As a fallback, each loaded assembly is searched in array order and the first match
			// wins; if none matches, the loop leaves type null and null is returned.
			System.Reflection.Assembly[] assemblies = System.AppDomain.CurrentDomain.GetAssemblies();
			for (int i = 0; i < assemblies.Length; i++)
			{
				System.Reflection.Assembly assembly = assemblies[i];
				type = assembly.GetType(typeName);
				if (type != null)
				{
					break;
				}
			}
			return type;
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void TwBlankForm_Load(object sender, EventArgs e)
		{
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			// Styling starts after base.OnLoad, so Load event handlers run before any control
			// receives the style.
			this.LoadSubControlsStyle(this.Controls);
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void LoadSubControlsStyle(System.Windows.Forms.Control.ControlCollection controlCollection)
		{
			foreach (System.Windows.Forms.Control control in controlCollection)
			{
				// These are exact type comparisons, so a subclass of TwFlatTabControl,
				// TwGroupControl, TwPageView or TwButton is not styled by these branches; only its
				// children are visited.
				if (control.GetType() == typeof(TwFlatTabControl))
				{
					foreach (System.Windows.Forms.Control tabPage in ((TwFlatTabControl)control).TabPages)
					{
						this.LoadSubControlsStyle(tabPage.Controls);
					}
				}
				else
				{
					if (control.GetType() == typeof(TwGroupControl) || control.GetType() == typeof(TwPageView))
					{
						((TwPageView)control).SetTwStyle(this.twStyle);
					}
					else
					{
						if (control.GetType() == typeof(TwButton))
						{
							((TwButton)control).SetTwStyle(this.twStyle);
						}
					}
				}
				// Every control's own children are walked too, so nested panels are styled to any
				// depth.
				this.LoadSubControlsStyle(control.Controls);
			}
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		protected override void Dispose(bool disposing)
		{
			// The components container may be null, hence the guard before disposing it.
			if (disposing && this.components != null)
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void InitializeComponent()
		{
			this.SuspendLayout();
			this.AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.Color.White;
			this.ClientSize = new System.Drawing.Size(252, 263);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.Name = "";
			this.Text = "";
			this.ResumeLayout(false);
		}
	}
}
