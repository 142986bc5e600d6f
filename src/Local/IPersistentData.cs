using LitJson;

namespace Local
{
    /// <summary>
    /// A part of the game that keeps its state in the save: it writes its part, reads it back, or sets
    /// up a new game's state.
    /// </summary>
    public interface IPersistentData
    {
        void Save_Data(JsonData writer);
        void Load_Data(JsonData reader);
        void InitLogin_Data();
    }
}
