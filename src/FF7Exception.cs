using System;
using System.Text.RegularExpressions;

namespace soldier
{
    // Exception utilisée tout au long des classes
    // Enregistre quelle méthode a jeté l'exception (pour debug)
    public class FF7Exception : Exception
    {
        // Variables locales
        private eErrorCodes m_numero;

        // Accesseurs
        public eErrorCodes ErrorCode
        {
            get { return m_numero; }
        }

        public override string Message
        {
            get
            {
                return base.Message;
            }
        }

        /// <summary>
        /// Entry point of the exception, where it has been thrown
        /// </summary>
        public string Origin
        {
            get
            {
                var regex = new Regex(".* (?:dans|in) .*.cs:(?:ligne|line) ([0-9]+)");

                Match result = regex.Match(StackTrace);

                return TargetSite.DeclaringType.FullName + "." + TargetSite.Name + ":" + result.Groups[1].Value;
            }
        }

        // Constructeurs
        public FF7Exception(eErrorCodes p_errorCode, String p_message)
            : base(p_message)
        {
            m_numero = p_errorCode;
        }

        public FF7Exception(String p_message)
            : base(p_message)
        {
            m_numero = eErrorCodes.NO_ERROR;
        }
    }
}
