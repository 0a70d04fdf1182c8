/*
 * Generic pair holding a key of type Tk and a value of type Tv.
 */
namespace ObroMex.Core.Models.Infra
{
    public class KeyValueModel<Tk, Tv>
    {
        public Tk Key { get; set; }
        public Tv Value { get; set; }
    }
}
