/*
 * Result of the plant-creation popup. ToString gives a short label of name, translated type and
 * country; FullDataShow also adds zip code and address.
 */
using Landalin.Calberix.GreenUp.Domain.EliotModels.Enums;
using Landalin.Calberix.GreenUp.Helpers.Enum;

namespace Landalin.Calberix.GreenUp.UI.Pickers.Models
{
    public class CreatePlantPickerModel
    {
        public string Text { get; set; }
	    public PlantType TypePlant { get; set; }
	    public string Country { get; set; }
	    public string ZipCode { get; set; }
	    public string Address { get; set; }

	    /// <summary>
	    /// Parts are joined by spaces, so a null Country leaves a trailing space.
	    /// </summary>
	    public override string ToString() 
	    {
		    return $"{Text} {EnumHelper.GetTranslation(TypePlant)} {Country}";

	    }
	    
	    public string FullDataShow()
	    {
		    return $"{Text} {EnumHelper.GetTranslation(TypePlant)} {Country} {ZipCode} {Address}";
	    }
	    
	    
    }
}
