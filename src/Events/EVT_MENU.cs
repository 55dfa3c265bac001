using System;
using System.Collections.Generic;

namespace soldier.Events
{
    /// <summary>
    /// Model: 13 (¢)
    /// Description: ope '23 = ¢' charMENU Type 0 = j[/1 = Shopk[ /2 = xp/3 = Far Shock appearancekAcquisition
    /// </summary>
    public class EVT_MENU : FF7EventObject
    {
        public EVT_MENU()
            : base(eventOpCodes.EVT_MENU)
        { }

        // properties
        /// <summary>
        /// Type of menu (Main Menu, Next shop, Materia learned, Demo Shock appearance, Materia acquired)
        /// </summary>
        public MenuType TypeMenu
        {
            get { return (MenuType)this.Params["TypeMenu"]; }
            set { this.Params["TypeMenu"] = (uint)value; }
        }
        /// <summary>
        /// Addition parameter used for menu type Next shop and Materia acquired
        /// </summary>
        public StrVariables SpecificParameter
        {
            get { return new StrVariables((eventBanks)this.Params["Bank"], this.Params["Value"]); }
            set
            {
                this.Params["Bank"] = (long)value.Bank;
                this.Params["Value"] = value.Address;
            }
        }

        internal override void DecodeData()
        {
            this.Params.Clear();
            this.Params.Add("Bank", (long)this.Data[1]);
            this.Params.Add("Value", this.DecodeOper(this.Data, 3, zlen.Z_BYTE));
            this.Params.Add("TypeMenu", (long)this.Data[2]);
        }
        internal override void EncodeData()
        {
            this.Data = new byte[this.Size];

            List<byte> d = new List<byte>();
            d.Add((byte)OpCode);
            d.Add((byte)SpecificParameter.Bank);
            d.Add((byte)TypeMenu);
            d.AddRange(this.EncodeOper(this.SpecificParameter.Address, zlen.Z_BYTE));

            this.Data = d.ToArray();
        }
    }
}
