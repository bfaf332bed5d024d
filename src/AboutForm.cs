using System;
using System.Reflection;
using System.Windows.Forms;

namespace DLATest
{
    /// <summary>
    /// About form
    /// </summary>
    public partial class AboutForm : Form
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public AboutForm()
        {
            InitializeComponent();

            Assembly assembly = typeof(AboutForm).Assembly;
            this.versionNumberLabel.Text = assembly.GetName().Version.ToString();

            // GetCustomAttribute returns null when the attribute is absent, hence the null checks.
            AssemblyCompanyAttribute companyAttribute = Attribute.GetCustomAttribute(assembly, typeof(AssemblyCompanyAttribute)) as
                AssemblyCompanyAttribute;
            if (companyAttribute != null)
            {
                this.companyNameLabel.Text = companyAttribute.Company;
            }

            AssemblyCopyrightAttribute copyrightAttribute = Attribute.GetCustomAttribute(assembly, typeof(AssemblyCopyrightAttribute)) as
                AssemblyCopyrightAttribute;
            if (copyrightAttribute != null)
            {
                this.copyrightLabel.Text = copyrightAttribute.Copyright;
            }
        }
    }
}
