/*
 * Holds one filament's name, price and weight; ToString returns the name, which the drop-down
 * displays.
 */
namespace RepetierServerConnector
{
    public class FilamentPrice
    {
        public string name;
        public double price;
        public double weight;

        public override string ToString()
        {
            return name;
        }
    }
}
