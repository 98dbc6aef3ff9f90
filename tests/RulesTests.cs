/*
 * Checks the validation rules of a version 2 model and its correction delegate. The rules tested
 * are these: an inverted range flags both bounds, the CCT value must lie within the range, and
 * active curve values must lie within the range and strictly increase. Each active curve's warm
 * and cold percentages must also sum to at most 100, and inactive curves are ignored. Correction
 * resets an inverted minimum to 0 and clamps the CCT value into the range.
 */
using FeatureGenerics.ViewModel;
using Xunit;

namespace FeatureCctMultiChannel.Tests
{
    public class RulesTests
    {
        /// <summary>
        /// xUnit creates a new class instance for each test, so every test starts from a fresh
        /// default setup.
        /// </summary>
        private readonly HostSetup _setup = new HostSetup(2);

        private CctMultiChannelViewModel Model => _setup.Model;

        [Fact]
        public void ValidateFlagsAnInvertedRangeOnBothBounds()
        {
            HostSetup.Set(Model, 7000, 6000, 6500, (6500, 100, 0));

            Model.Validate();

            Assert.Equal(ParameterStatus.Error, Model.MinCctValue.Status);
            Assert.Equal(ParameterStatus.Error, Model.MaxCctValue.Status);
            Assert.NotEmpty(Model.MinCctValue.StatusMessage);
            Assert.NotEmpty(Model.MaxCctValue.StatusMessage);
            Assert.False(Model.IsValid);
        }

        [Fact]
        public void ValidateFlagsACctValueOutOfRangeWithItsMessage()
        {
            // Only the CCT value of 7000 lies above the maximum of 6000; the curve at 4000 lies
            // inside the range, so the curve list gets no message.
            HostSetup.Set(Model, 3000, 6000, 7000, (4000, 100, 0));

            Model.Validate();

            Assert.Equal(ParameterStatus.Error, Model.CctValue.Status);
            Assert.NotEmpty(Model.CctValue.StatusMessage);
            Assert.Empty(Model.CctCurves.StatusMessage);
            Assert.Equal(ParameterStatus.Valid, Model.MinCctValue.Status);
        }

        [Fact]
        public void ValidateFlagsActiveCurvesOnlyOutsideTheRangeOrOver100Percent()
        {
            // Curve 0 at 2000 is below the minimum and curve 2 at 7000 above the maximum, each
            // with its own message. Curve 1's percentages sum to 110, so both percentages are
            // flagged while its value stays valid.
            HostSetup.Set(Model, 3000, 6000, 4000, (2000, 100, 0), (5000, 60, 50), (7000, 0, 100));
            // Index 3 lies past the three active curves, so its value of 1 and its percentages of
            // 100 plus 100 are not checked.
            var inactive = Model.CctCurves.Parameters[3];
            inactive.CctCurveValueParameter.Value = 1;
            inactive.ColdPercentageParameter.Value = 100;

            Model.Validate();

            var curves = Model.CctCurves.Parameters;
            Assert.Equal(ParameterStatus.Error, curves[0].CctCurveValueParameter.Status);
            Assert.Equal(ParameterStatus.Error, curves[2].CctCurveValueParameter.Status);
            Assert.NotEqual(curves[0].CctCurveValueParameter.StatusMessage, curves[2].CctCurveValueParameter.StatusMessage);
            Assert.Equal(ParameterStatus.Valid, curves[1].CctCurveValueParameter.Status);
            Assert.Equal(ParameterStatus.Error, curves[1].WarmPercentageParameter.Status);
            Assert.Equal(ParameterStatus.Error, curves[1].ColdPercentageParameter.Status);
            Assert.NotEmpty(curves[1].WarmPercentageParameter.StatusMessage);
            Assert.Equal(ParameterStatus.Valid, curves[0].WarmPercentageParameter.Status);
            Assert.True(inactive.IsValid);
        }

        [Fact]
        public void ValidateFlagsCurvesThatDoNotStrictlyIncrease()
        {
            // With values 3000, 3000, 6000 and 4000, only the later curve of each non-increasing
            // pair is flagged: the repeated 3000 and the 4000 after 6000.
            HostSetup.Set(Model, 0, 65535, 0, (3000, 100, 0), (3000, 100, 0), (6000, 100, 0), (4000, 100, 0));

            Model.Validate();

            var curves = Model.CctCurves.Parameters;
            Assert.Equal(new[] { true, false, true, false },
                new[] { curves[0].IsValid, curves[1].IsValid, curves[2].IsValid, curves[3].IsValid });
            Assert.NotEmpty(curves[1].CctCurveValueParameter.StatusMessage);
        }

        [Fact]
        public void CorrectModelResetsAnInvertedMinimumAndClampsTheCctValue()
        {
            HostSetup.Set(Model, 7000, 6000, 6500, (5000, 100, 0));
            Model.Validate();

            // Minimum 7000 above maximum 6000 is reset to 0, and the CCT value 6500 is clamped
            // down to the maximum 6000.
            Model.CorrectModelDelegate(Model);

            Assert.Equal((0, 6000, 6000), (Model.MinCctValue.Value, Model.MaxCctValue.Value, Model.CctValue.Value));
            Assert.True(Model.MinCctValue.IsValid && Model.MaxCctValue.IsValid && Model.CctValue.IsValid);

            HostSetup.Set(Model, 3000, 6000, 2000, (5000, 100, 0));
            // No Validate call precedes this correction, and a CCT value of 2000 below the minimum
            // is raised to 3000.
            Model.CorrectModelDelegate(Model);
            Assert.Equal(3000, Model.CctValue.Value);
        }
    }
}
