/*
 * Keeps one transformer instance per concrete type name, so any name stored in a preset can be
 * resolved back to a shared instance.
 */
using System.Collections.Generic;
using System.Linq;

namespace SerialCompanion
{
    public static class TransformerRegistry
    {
        private static Dictionary<string, ISerialTransformer> serialTransformers = new Dictionary<string, ISerialTransformer>();

        public static ISerialTransformer AddSerialTransformer( ISerialTransformer transformer )
        {
            var name = transformer.GetType().Name;

            // A second instance of an already registered type is dropped, and the first one is
            // returned. Program relies on this return value when choosing its selected
            // transformer.
            if ( serialTransformers.ContainsKey( name ) ) return GetSerialTransformer( name );

            serialTransformers.Add( name, transformer );

            return transformer;
        }

        public static ISerialTransformer GetSerialTransformer( string name )
        {
            // A null or empty name falls back to the first key. With nothing registered, ElementAt
            // throws. An unknown name returns null.
            if ( name == null || name == "" ) return serialTransformers[ serialTransformers.Keys.ElementAt( 0 ) ];

            return serialTransformers.ContainsKey( name ) ? serialTransformers[ name ] : null;
        }

        public static List<string> GetTransformers()
        {
            var tfNames = new List<string>();

            foreach ( var key in serialTransformers.Keys ) tfNames.Add( key );

            return tfNames;
        }
    }
}
