using System;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Security.Cryptography;

namespace LowLevel
{
    [System.Xml.Serialization.XmlRootAttribute(Namespace="", IsNullable=false)]
    [Serializable()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public class license
    {

        public string product;

        public string model;

        public string option;

        public string minversion;

        public string serialnumber;

        [System.Xml.Serialization.XmlElementAttribute("feature")]
        public string[] feature;

        public string signedhash;

        public string FeatureCollection
        {
            get
            {
                StringBuilder builder = new StringBuilder(this.serialnumber);
                for (int i = 0; i < this.feature.Length; i++)
                {
                    builder.AppendFormat((i == 0) ? "/{0}" : "+{0}", this.feature[i]);
                }
                return builder.ToString();

            }
        }

        private static readonly string EXPONENT = "AQAB";
        private static readonly string MODULUS = "tKhZbHzIchpNy6f52jhA84qcrHnv1VVE55HO8ZYtfWidNSJE6N3cvXAPGhSW+VTclxurzlyV0QDYcT42R9cvbOH2BUtZTNc+mm2mSmtKy3oS+tdsudRy+EAp5yI+lGWDsO1/s8H/k8T+BCQJUZl4PHetxKz45+AzOn+S4qA6/BU=";

        public bool Verify()
        {
            RSAParameters rsaParameters = default(RSAParameters);
            rsaParameters.Exponent = Convert.FromBase64String(EXPONENT);
            rsaParameters.Modulus = Convert.FromBase64String(MODULUS);

            using (RSACryptoServiceProvider provider = new RSACryptoServiceProvider())
            {
                provider.ImportParameters(rsaParameters);
                return provider.VerifyData(Encoding.ASCII.GetBytes(this.FeatureCollection), "SHA1", Convert.FromBase64String(this.signedhash));
            }
        }

        public static license Load(string path)
        {
            return IO.LoadXml<license>(path, "LicenseFile.xsd");
        }

        public void Save(string path)
        {
            IO.SaveXml(this, path, "LicenseFile.xsd");
        }
    }
}
