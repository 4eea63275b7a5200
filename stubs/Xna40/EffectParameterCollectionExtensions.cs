// Stand-in for XNA 4.0's EffectParameterCollection.GetParameterBySemantic, which MonoGame lacks.
namespace Microsoft.Xna.Framework.Graphics
{
    public static class EffectParameterCollectionExtensions
    {
        /// <summary>
        /// The parameter whose semantic matches (ignoring case, as XNA does), or null.
        /// </summary>
        public static EffectParameter GetParameterBySemantic(this EffectParameterCollection parameters, string semantic)
        {
            foreach (EffectParameter parameter in parameters)
            {
                if (string.Equals(parameter.Semantic, semantic, System.StringComparison.OrdinalIgnoreCase))
                    return parameter;
            }
            return null;
        }
    }
}
