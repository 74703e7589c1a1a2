// Stand-in for LogoFX's model base class (namespace LogoFX.Data), which no package serves:
// a named model.
namespace LogoFX.Data
{
    public class Model<T>
    {
        public string Name { get; set; }
    }
}
