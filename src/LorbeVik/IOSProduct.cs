namespace LorbeVik
{
    /// <summary>
    /// A store product as the store describes it; price stays null until the store answers.
    /// </summary>
    public class IOSProduct
    {
        public string id;
        public string price;
        public string storeCountry;
        public string title;
        public string description;
    }
}
