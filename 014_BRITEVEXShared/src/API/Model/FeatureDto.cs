/*
 * Holds a single feature identifier as an integer field.
 */
namespace BRITEVEX.Shared.API.Model
{
    public class FeatureDto
    {
        public int featureId;
    }
}
