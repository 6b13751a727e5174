namespace JsonFx.Json { }
