public enum PageStyleType
{
    Full,       // 제목 + 그림 + 컨텐츠
    OnlyContent,    // 제목 + 컨텐츠
    Image,          // 그림만
}
