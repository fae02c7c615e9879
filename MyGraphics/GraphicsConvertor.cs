namespace MyGraphics
{
    public class GraphicsConvertor
    {
        /// <summary>
        /// 图形转变为图形结构
        /// </summary>
        /// <param name="gb"></param>
        /// <returns></returns>
        public static byte[] ToObject( GBase gb )
        {
            // Returns null for every input, so callers must handle a null result.
            return null;
        }
    }
}
