using FeatureGenerics.ViewModel;
using System;

namespace FeatureCctMultiChannel
{
	/// <summary>
	/// This is <see cref="CctMultiChannelViewModel"/> view model for the feature side application
	/// </summary>
	public sealed class CctMultiChannelViewModel : CctMultiChannelViewModelData
	{
		#region Constructors

		/// <summary>
		/// Constrcutor for <see cref="CctMultiChannelViewModel"/>
		/// </summary>
		/// <param name="featureId">feature id</param>
		/// <param name="readableName">name of the feature</param>
		/// <param name="featureVersion">feature version</param>
		/// <param name="featureIdExtension">Feature Id extension for the current network</param>
		public CctMultiChannelViewModel(string featureId, string readableName, int featureVersion = 1, int? featureIdExtension = null)
			: base(featureId, readableName, featureVersion, featureIdExtension)
		{
			// Events are subscribed at construction so changes are handled from the start.
			this.SubscribeEvents();
		}

		#endregion Constructors

		#region Public Methods

		/// <summary>
		/// Copy the other equal viewmodel data
		/// </summary>
		/// <param name="model">viewmodel data instance</param>
		public override void Copy(FeatureViewModel model)
		{
			CctMultiChannelViewModelData data = model as CctMultiChannelViewModelData;

			// A wrong type throws before events are unsubscribed, so they stay subscribed.
			if (data == null)
			{
				throw new ArgumentException(Strings.InvalidViewModelType);
			}

			// Unsubscribing keeps the copy from raising change events for each field it sets.
			this.UnsubscribeEvents();

			base.Copy(model);
			this.SubscribeEvents();

			// Notify on the view model change.
			this.InvokeViewModelChanged(true);
		}

		#endregion Public Methods
	}
}
