using System;
using Landalin.Calberix.GreenUp.Domain.Exceptions.Eliot;

namespace Landalin.Calberix.GreenUp.Core
{
    /// <summary>
    /// Environement type of Eliot server. 
    /// </summary>
    public enum Environment
    {
        /// <summary>
        /// Developement environment.
        /// </summary>
        [Attributes.EnumTranslation("Eliot Dev.")] EliotDev = 0,
        /// <summary>
        /// Developement environment private to Landalin development/integration team.
        /// </summary>
        [Attributes.EnumTranslation("Landalin Dev.")] LandalinDev = 1,
        /// <summary>
        /// Developement environment private to Landalin integration team.
        /// </summary>
        [Attributes.EnumTranslation("Landalin Int.")] LandalinIntegration = 2,
        /// <summary>
        /// Developement environment private to Landalin test team.
        /// </summary>
        [Attributes.EnumTranslation("Landalin XTC")]  LandalinXTC = 3,
        /// <summary>
        /// Integration environment dedicated to Calberix.
        /// </summary>
        [Attributes.EnumTranslation("Int")] CalberixIntegration = 4,
        /// <summary>
        /// Pre-production environment dedicated to Calberix.
        /// </summary>
        [Attributes.EnumTranslation("PreProd.")] CalberixPreProd = 5,
        /// <summary>
        /// Production environment dedicated to Calberix.
        /// </summary>
        [Attributes.EnumTranslation("Prod")] CalberixProduction = 6
    }
}
