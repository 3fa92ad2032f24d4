/*
 * Row cursor contract; Result forwards its Fetch, FetchField and Close to it.
 */
namespace QMX_INSTALL_NAME
{
    interface IResultReader
    {
        bool Fetch();
        string FetchField(int ix);
        void Close();
    };
}
