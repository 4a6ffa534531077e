/*
 * Defines ItemRow, a table row type, and tests loading tables from local JSON under the "db/" path
 * set in the constructor, including reads, duplicate handling and clearing.
 */
using Xunit;

namespace Tests
{
    /// <summary>
    /// DataBase calls InitData on each loaded row, and ready records that it ran.
    /// </summary>
    public class ItemRow : DbBaseData
    {
        public string name;
        public bool ready;

        public override void InitData()
        {
            ready = true;
        }
    }

    public class DataBaseTests : SceneTest
    {
        public DataBaseTests()
        {
            // A static path, set again for each test so LoadLocalData finds table names under db/.
            DataBase.JsonFilaPath = "db/";
        }

        [Fact]
        public void LoadsDataTableFromResources()
        {
            DataBase.LoadLocalData<ItemRow>("items");
            ItemRow row = DataBase.GetData<ItemRow>("2");
            Assert.Equal("bow", row.name);
            Assert.True(row.ready);
            Assert.True(DataBase.HasData<ItemRow>("1"));
            Assert.Equal(new[] { "1", "2" }, DataBase.GetDataDictionary<ItemRow>().Keys);
            DataBase.CleanDatabase();
            Assert.False(DataBase.HasData<ItemRow>("1"));
        }

        [Fact]
        public void DataTableRules()
        {
            // Before any load, the dictionary for a type is null rather than empty.
            Assert.Null(DataBase.GetDataDictionary<ItemRow>());
            DataBase.LoadLocalData<ItemRow>("none");
            // A missing file and an empty file both log a load error.
            DataBase.LoadLocalData<ItemRow>("empty");
            Assert.True(Logged("[Error] 数据库文件加载失败 none"));
            Assert.True(Logged("[Error] 数据库文件加载失败 empty"));

            DataBase.LoadLocalData<ItemRow>("items");
            // A repeated id 1 is logged as an error, and the row kept for id 1 is sword.
            Assert.True(Logged("[Error] items已经包含了1"));
            Assert.Equal("sword", DataBase.GetData<ItemRow>("1").name);
            // Loading the same table a second time only warns.
            DataBase.LoadLocalData<ItemRow>("items");
            Assert.True(Logged("[Warning] 已经添加该数据库"));
            // An empty id and an unknown id both return null, each with its own error.
            Assert.Null(DataBase.GetData<ItemRow>(""));
            Assert.True(Logged("[Error] 输入的数据库查询ID为空"));
            Assert.Null(DataBase.GetData<ItemRow>("9"));
            Assert.True(Logged("[Error] 数据库Tests.ItemRow当中不包含id9"));
        }
    }
}
