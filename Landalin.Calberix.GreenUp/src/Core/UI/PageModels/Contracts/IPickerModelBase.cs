namespace Landalin.Calberix.GreenUp.Core.UI.PageModels.Contracts
{
    /// <summary>
    /// Interface de PickerModel (ex : <see cref="TimeFramePickerModel"/>)
    /// </summary>
    public interface IPickerModelBase<TResult> where TResult : class
    {
        /// <summary>
        /// Resultat du picker.
        /// </summary>
        TResult Result { get;}

        /// <summary>
        /// Ajoute le résultat au picker.
        /// </summary>
        void Pick();

        /// <summary>
        /// Annule le résultat du picker.
        /// </summary>
        void Cancel();
    }
}
