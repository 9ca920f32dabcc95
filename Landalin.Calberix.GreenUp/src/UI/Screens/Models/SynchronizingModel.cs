/*
 * Plain data holder pairing a PlantModel with a StationEntity.
 */
using Landalin.Calberix.GreenUp.Domain;
using Landalin.Calberix.GreenUp.Domain.EliotModels;

namespace Landalin.Calberix.GreenUp.UI.Screens.Models
{
    public class SynchronizingModel
    {
        public PlantModel Plant { get; set; }

        public StationEntity Station { get; set; }
    }
}
