using Drabezo.TorveNo.BusinessLayer;

namespace TorveNo
{
    //Een rij `{ Id, Text }` voor combobox-bindings; met eigen ToString ziet de combobox die als tekst.
    public class SearchChoice
    {
        public object Id { get; set; }
        public string Text { get; set; }
        public override string ToString() => Text;

        //Leeg (geen filter), ja (1) en nee (0).
        public static System.Collections.Generic.List<SearchChoice> YesNo(string aYesKey = "lblYes", string aNoKey = "lblNo")
            => new System.Collections.Generic.List<SearchChoice>
            {
                new SearchChoice { Id = null, Text = string.Empty },
                new SearchChoice { Id = 1, Text = T.Get(aYesKey) },
                new SearchChoice { Id = 0, Text = T.Get(aNoKey) }
            };
    }
}
